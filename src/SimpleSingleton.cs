using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Base of the plain (non-MonoBehaviour) game services that GameGlobals creates with new. The
/// constructor subscribes the service to GlobalMonoBehaviour, Initialize runs Awake, and quitting
/// the application runs OnDestroy.
/// </summary>
public abstract class SimpleSingleton<T> : IGameGlobalsMemeber, IOnApplicationQuitSubscriber, IEventSubscriber
    where T : SimpleSingleton<T>
{
    private readonly int cachedHashCode;

    protected SimpleSingleton()
    {
        // Identity hash, like GameGlobals, so each service is its own subscriber.
        cachedHashCode = RuntimeHelpers.GetHashCode(this);
        GameGlobals.GlobalMonoBehaviour.Subscribe(this);
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Coroutines run on the global object, so they survive scene loads.
    /// </summary>
    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        return GameGlobals.GlobalMonoBehaviour.StartCoroutine(routine);
    }

    public int GetCachedHashCode()
    {
        return cachedHashCode;
    }

    void IGameGlobalsMemeber.Initialize()
    {
        Awake();
    }

    void IOnApplicationQuitSubscriber.OnApplicationQuit()
    {
        OnDestroy();
    }
}
