using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind behaviours: Awake keeps this instance in Instance, so a new
/// scene's instance replaces the last scene's.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        Instance = (T)this;
    }
}
