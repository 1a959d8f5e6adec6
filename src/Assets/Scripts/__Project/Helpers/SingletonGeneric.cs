using UnityEngine;

public class SingletonGeneric<T> : MonoBehaviour where T : SingletonGeneric<T>
{
    public static T Singleton { get; private set; }

    protected virtual void Awake()
    {
        Singleton = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (Singleton == this)
        {
            Singleton = null;
        }
    }
}
