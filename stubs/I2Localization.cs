// Stand-in for I2 Localization (Inter Illusion, I2.Loc): a plain stand-in with only the members the
// game calls. The game runs in its source language, English, so a term translates to itself.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string GetTermTranslation(string Term, bool FixForRTL = true)
        {
            return Term;
        }
    }
}
