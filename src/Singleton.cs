/*
 * Generic base for single-instance components. Instance reuses a scene object of type T, otherwise
 * adds T to a "Managers" GameObject, creating that object if it is missing. OnEnable registers the
 * first enabled instance and removes any later duplicate component.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T _instance;
    private static string _name = string.Empty;

    public static string Name
    {
        get
        {
            // Reads the cached instance's type, so Instance must have been created first or this
            // read fails.
            _name = _instance.GetType().ToString();

            return _name;
        }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    if (GameObject.Find("Managers"))
                        _instance = GameObject.Find("Managers").AddComponent(typeof(T)) as T;
                    else
                        _instance = new GameObject("Managers", typeof(T)).GetComponent<T>();
                    if (_instance == null)
                        Debug.LogError("Cannot create" + typeof(T).ToString());
                }
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        else
        {
            // Only the duplicate component is destroyed; its GameObject stays.
            if(_instance!=this)
                DestroyImmediate(this);
        }
    }
}
