/*
 * Keeps one static instance for each subclass T. The first object to wake registers itself and
 * later duplicates are destroyed. Before any Awake, lookups fall back to a scene search, and a
 * destroyed instance clears the slot.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T _instance;
    bool _awake;

    // The registered instance, or the scene's active one when none has registered yet.
    public static T i
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }

    public static T instance
    {
        get { return i; }
    }

    public static bool IsInstantiated()
    {
        return i != null;
    }

    public static bool IsInstantiatedAndAwake()
    {
        // _awake turns true only after AwakeSingleton has returned, so this is false while the
        // instance is still inside its own AwakeSingleton.
        return i != null && _instance._awake;
    }

    public virtual void AwakeSingleton()
    {
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("A second " + typeof(T).Name + " on " + name + " is destroyed; " + _instance.name + " is the singleton.");
            // Only this component is removed; its GameObject stays.
            Destroy(this);
            return;
        }
        _instance = (T)this;
        AwakeSingleton();
        _awake = true;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
