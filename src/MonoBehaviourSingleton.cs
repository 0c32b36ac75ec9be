using UnityEngine;

/// <summary>
/// Scene-placed singleton: the most recently awoken instance becomes the instance. A destroyed
/// instance compares equal to null, so a later one can tell that the old one is gone.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    public static T instance { get; private set; }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
