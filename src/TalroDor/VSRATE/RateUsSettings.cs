/*
 * ScriptableObject asset that holds the rating prompt's settings: the star threshold for a review,
 * the feedback mail fields and an editor foldout flag.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class RateUsSettings : ScriptableObject
    {
        public static readonly string PATH = "Assets/_TalroDor/Very_Simple_Rate/";
        public static readonly string NAME = "RateUsSettings";
        /// <summary>
        /// For example, this gives Assets/_TalroDor/Very_Simple_Rate/RateUsSettings.asset.
        /// </summary>
        static string PathToAsset { get { return PATH + NAME + ".asset"; } }

        public bool isRateUsFoldoutOpened;
        /// <summary>
        /// Star threshold for accepting a review, limited to 1 through 5 in the inspector.
        /// </summary>
        [Range(1.0f, 5.0f)]
        public float numberOfStarsToAcceptReview = 3.5f;
        public string email = "me@example.com";
        public string subject = "My Subject";
        public string body = "My Body\r\nFull of non-escaped chars";
    }
}
