using UnityEngine;

/// <summary>
/// One instance per type, reachable through Instance once its Awake has run.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T mInstance;

    public static T Instance
    {
        get { return mInstance; }
    }

    protected virtual void Awake()
    {
        mInstance = this as T;
    }
}
