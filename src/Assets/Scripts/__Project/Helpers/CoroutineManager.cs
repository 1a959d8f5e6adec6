using System.Collections;
using UnityEngine;

public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager singleton;

    public static CoroutineManager Singleton
    {
        get
        {
            if (singleton == null)
            {
                singleton = new GameObject("CoroutineManager").AddComponent<CoroutineManager>();
                DontDestroyOnLoad(singleton.gameObject);
            }
            return singleton;
        }
    }

    public Coroutine AddCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
}
