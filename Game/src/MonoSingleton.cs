/*
 * Component singleton bound to the scene object named "Game": the first read of Instance returns
 * that object's T, adding one if absent, and caches it. A "Game" object must exist at that point,
 * or reading the component fails. Later reads return the cache until Unity's null check reports it
 * destroyed.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (MonoSingleton<T>._instance == null)
            {
                var go = GameObject.Find("Game");
                MonoSingleton<T>._instance = go.GetComponent<T>();
                if (null == MonoSingleton<T>._instance)
                {
                    MonoSingleton<T>._instance = go.AddComponent<T>();
                }
            }
            return MonoSingleton<T>._instance;
        }
    }
}
