/*
 * Forwards Unity's per-frame, application and scene events from one hidden MonoBehaviour to plain
 * objects. Subscribe tests a subscriber against each callback interface and adds it to every
 * matching list, while a hash set keyed by each subscriber's cached hash code blocks double
 * registration; Unsubscribe undoes both. Each Unity message then calls its list in subscription
 * order. Update and touch dispatch loop over per-frame copies, so callbacks may subscribe or
 * unsubscribe without changing that frame's loop; the other dispatchers loop over the live lists
 * with a count read once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A yield instruction that never waits, since keepWaiting is always false; Default is one shared
/// instance, so none need allocating.
/// </summary>
internal sealed class DoneYieldInstruction : CustomYieldInstruction {
    public static readonly DoneYieldInstruction Default = new DoneYieldInstruction();

    public override bool keepWaiting => false;
}

/// <summary>
/// Treats two subscribers as equal exactly when their cached hash codes match, so distinct objects
/// with the same code count as one and Subscribe ignores the second.
/// </summary>
public class EventSubscriberComparer : IEqualityComparer<IEventSubscriber> {
    public bool Equals(IEventSubscriber lhs, IEventSubscriber rhs) {
        return lhs.GetCachedHashCode() == rhs.GetCachedHashCode();
    }

    /// <summary>
    /// Agrees with Equals by returning the same cached code.
    /// </summary>
    public int GetHashCode(IEventSubscriber subscriber) {
        return subscriber.GetCachedHashCode();
    }
}

public sealed class GlobalMonoBehaviour : MonoBehaviour, IGameGlobalsMemeber {
    /// <summary>
    /// Starts true, so a first focus-gained message with no earlier change is not forwarded; the
    /// pause flag starts false for the same reason.
    /// </summary>
    private bool lastApplicationFocusStatus = true;
    private bool lastApplicationPauseStatus;
    /// <summary>
    /// Set after the first quit dispatch so that later quit messages are ignored.
    /// </summary>
    private bool applicationQuitCalled;

    /// <summary>
    /// The numbers are starting capacities only; the lists grow as needed.
    /// </summary>
    private readonly List<IOnSceneLoadedSubscriber> onSceneLoadedSubscribers =
        new List<IOnSceneLoadedSubscriber>(8);

    private readonly List<IOnSceneUnloadedSubscriber> onSceneUnloadedSubscribers =
        new List<IOnSceneUnloadedSubscriber>(8);

    private readonly List<IStartSubscriber> startSubscribers =
        new List<IStartSubscriber>(16);

    private readonly List<IUpdateSubscriber> updateSubscribers =
        new List<IUpdateSubscriber>(16);

    /// <summary>
    /// Reused each frame to hold a copy of updateSubscribers, so the loop does not see changes made
    /// by the callbacks it runs.
    /// </summary>
    private readonly List<IUpdateSubscriber> updateSubscribersBuffer =
        new List<IUpdateSubscriber>(16);

    private readonly List<ILateUpdateSubscriber> lateUpdateSubscribers =
        new List<ILateUpdateSubscriber>(8);

    private readonly List<IFixedUpdateSubscriber> fixedUpdateSubscribers =
        new List<IFixedUpdateSubscriber>(8);

    private readonly List<IOnGUISubscriber> onGUISubscribers =
        new List<IOnGUISubscriber>(8);

    private readonly List<IOnApplicationPauseSubscriber> onApplicationPauseSubscribers =
        new List<IOnApplicationPauseSubscriber>(8);

    private readonly List<IOnApplicationFocusSubscriber> onApplicationFocusSubscribers =
        new List<IOnApplicationFocusSubscriber>(8);

    private readonly List<IOnApplicationQuitSubscriber> onApplicationQuitSubscribers =
        new List<IOnApplicationQuitSubscriber>(16);
    
    private readonly List<IOnInputTouchSubscriber> onInputTouchSubscribers =
        new List<IOnInputTouchSubscriber>(8);

    /// <summary>
    /// Touch subscribers get the same copy-then-loop treatment as update subscribers, through this
    /// buffer.
    /// </summary>
    private readonly List<IOnInputTouchSubscriber> onInputTouchSubscribersBuffer =
        new List<IOnInputTouchSubscriber>(8);

    /// <summary>
    /// Records who is subscribed; membership goes by cached hash code through
    /// EventSubscriberComparer, not by reference.
    /// </summary>
    private readonly HashSet<IEventSubscriber> subscribers = 
        new HashSet<IEventSubscriber>(new EventSubscriberComparer());

    /// <summary>
    /// A subscriber already in the set is ignored, so repeated calls are harmless; one object
    /// implementing several interfaces lands in several lists.
    /// </summary>
    public void Subscribe(IEventSubscriber subscriber) {
        if (subscribers.Contains(subscriber)) {
            return;
        }

        if (subscriber is IOnSceneLoadedSubscriber onSceneLoadedSubscriber) {
            onSceneLoadedSubscribers.Add(onSceneLoadedSubscriber);
        }

        if (subscriber is IOnSceneUnloadedSubscriber onSceneUnloadedSubscriber) {
            onSceneUnloadedSubscribers.Add(onSceneUnloadedSubscriber);
        }

        if (subscriber is IStartSubscriber startSubscriber) {
            startSubscribers.Add(startSubscriber);
        }

        if (subscriber is IUpdateSubscriber updateSubscriber) {
            updateSubscribers.Add(updateSubscriber);
        }

        if (subscriber is ILateUpdateSubscriber lateUpdateSubscriber) {
            lateUpdateSubscribers.Add(lateUpdateSubscriber);
        }

        if (subscriber is IFixedUpdateSubscriber fixedUpdateSubscriber) {
            fixedUpdateSubscribers.Add(fixedUpdateSubscriber);
        }

        if (subscriber is IOnGUISubscriber onGUISubscriber) {
            onGUISubscribers.Add(onGUISubscriber);
        }

        if (subscriber is IOnApplicationPauseSubscriber onApplicationPauseSubscriber) {
            onApplicationPauseSubscribers.Add(onApplicationPauseSubscriber);
        }

        if (subscriber is IOnApplicationFocusSubscriber onApplicationFocusSubscriber) {
            onApplicationFocusSubscribers.Add(onApplicationFocusSubscriber);
        }

        if (subscriber is IOnApplicationQuitSubscriber onApplicationQuitSubscriber) {
            onApplicationQuitSubscribers.Add(onApplicationQuitSubscriber);
        }
        
        if (subscriber is IOnInputTouchSubscriber onInputTouchSubscriber) {
            onInputTouchSubscribers.Add(onInputTouchSubscriber);
        }
        
        subscribers.Add(subscriber);
    }

    /// <summary>
    /// Does nothing for an unknown subscriber; otherwise it removes the subscriber from each list
    /// whose interface it implements and then from the set.
    /// </summary>
    public void Unsubscribe(IEventSubscriber subscriber) {
        if (!subscribers.Contains(subscriber)) {
            return;
        }
        
        if (subscriber is IOnSceneLoadedSubscriber onSceneLoadedSubscriber) {
            onSceneLoadedSubscribers.Remove(onSceneLoadedSubscriber);
        }

        if (subscriber is IOnSceneUnloadedSubscriber onSceneUnloadedSubscriber) {
            onSceneUnloadedSubscribers.Remove(onSceneUnloadedSubscriber);
        }

        if (subscriber is IStartSubscriber startSubscriber) {
            startSubscribers.Remove(startSubscriber);
        }

        if (subscriber is IUpdateSubscriber updateSubscriber) {
            updateSubscribers.Remove(updateSubscriber);
        }

        if (subscriber is ILateUpdateSubscriber lateUpdateSubscriber) {
            lateUpdateSubscribers.Remove(lateUpdateSubscriber);
        }

        if (subscriber is IFixedUpdateSubscriber fixedUpdateSubscriber) {
            fixedUpdateSubscribers.Remove(fixedUpdateSubscriber);
        }

        if (subscriber is IOnGUISubscriber onGUISubscriber) {
            onGUISubscribers.Remove(onGUISubscriber);
        }

        if (subscriber is IOnApplicationPauseSubscriber onApplicationPauseSubscriber) {
            onApplicationPauseSubscribers.Remove(onApplicationPauseSubscriber);
        }

        if (subscriber is IOnApplicationFocusSubscriber onApplicationFocusSubscriber) {
            onApplicationFocusSubscribers.Remove(onApplicationFocusSubscriber);
        }

        if (subscriber is IOnApplicationQuitSubscriber onApplicationQuitSubscriber) {
            onApplicationQuitSubscribers.Remove(onApplicationQuitSubscriber);
        }
        
        if (subscriber is IOnInputTouchSubscriber onInputTouchSubscriber) {
            onInputTouchSubscribers.Remove(onInputTouchSubscriber);
        }

        subscribers.Remove(subscriber);
    }

    /// <summary>
    /// The count is read once, so a subscriber added during this loop is first called on the next
    /// scene load.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
        int onSceneLoadedSubscribersCount = onSceneLoadedSubscribers.Count;
        for (int index = 0; index < onSceneLoadedSubscribersCount; index++) {
            onSceneLoadedSubscribers[index].OnSceneLoaded(scene, loadSceneMode);
        }
    }

    private void OnSceneUnloaded(Scene scene) {
        int onSceneUnloadedSubscribersCount = onSceneUnloadedSubscribers.Count;
        for (int index = 0; index < onSceneUnloadedSubscribersCount; index++) {
            onSceneUnloadedSubscribers[index].OnSceneUnloaded(scene);
        }
    }

    /// <summary>
    /// Runs once when this component starts; subscribers added after that never receive Start from
    /// here.
    /// </summary>
    private void Start() {
        int startSubscribersCount = startSubscribers.Count;
        for (int index = 0; index < startSubscribersCount; index++) {
            startSubscribers[index].Start();
        }
    }

    // ReSharper disable once UnusedMember.Local
    // Messages must exist for Unity Event functions to run

    private void Update() {
        {
            // Copying first means subscribers added in this frame's callbacks start next frame,
            // and removed ones still run this frame.
            updateSubscribersBuffer.Clear();
            updateSubscribersBuffer.AddRange(updateSubscribers);
            int updateSubscribersCount = updateSubscribersBuffer.Count;
            for (int index = 0; index < updateSubscribersCount; index++) {
                updateSubscribersBuffer[index].Update();
            }
        }

        // Only the first touch of the frame is passed on, and only when there is at least one
        // touch and at least one touch subscriber.
        var onInputTouchSubscribersCount = onInputTouchSubscribers.Count;
        if (onInputTouchSubscribersCount > 0 && Input.touchCount > 0) {
            Touch firstTouch = Input.GetTouch(0);
            onInputTouchSubscribersBuffer.Clear();
            onInputTouchSubscribersBuffer.AddRange(onInputTouchSubscribers);
            for (int index = 0; index < onInputTouchSubscribersCount; index++) {
                onInputTouchSubscribersBuffer[index].OnInputTouch(firstTouch);
            }
        }
    }

    private void LateUpdate() {
        int lateUpdateSubscribersCount = lateUpdateSubscribers.Count;
        for (int index = 0; index < lateUpdateSubscribersCount; index++) {
            lateUpdateSubscribers[index].LateUpdate();
        }
    }

    /// <summary>
    /// Forwarded at Unity's fixed timestep, which can run zero or several times per frame.
    /// </summary>
    private void FixedUpdate() {
        int fixedUpdateSubscribersCount = fixedUpdateSubscribers.Count;
        for (int index = 0; index < fixedUpdateSubscribersCount; index++) {
            fixedUpdateSubscribers[index].FixedUpdate();
        }
    }

    /// <summary>
    /// Unity may call this several times per frame, once per GUI event, and each call reaches every
    /// subscriber.
    /// </summary>
    private void OnGUI() {
        int onGUISubscribersCount = onGUISubscribers.Count;
        for (int index = 0; index < onGUISubscribersCount; index++) {
            onGUISubscribers[index].OnGUI();
        }
    }

    private void OnApplicationPause(bool pauseStatus) {
        // Avoid multiple calls with same value by Unity
        if (lastApplicationPauseStatus == pauseStatus) {
            return;
        }

        int onApplicationPauseSubscribersCount = onApplicationPauseSubscribers.Count;
        for (int index = 0; index < onApplicationPauseSubscribersCount; index++) {
            onApplicationPauseSubscribers[index].OnApplicationPause(pauseStatus);
        }

        // Updated after dispatch, so the next message with this value is dropped until the status
        // flips.
        lastApplicationPauseStatus = pauseStatus;
    }

    private void OnApplicationFocus(bool hasFocus) {
        // Avoid multiple calls with same value by Unity
        if (lastApplicationFocusStatus == hasFocus) {
            return;
        }

        int onApplicationFocusSubscribersCount = onApplicationFocusSubscribers.Count;
        for (int index = 0; index < onApplicationFocusSubscribersCount; index++) {
            onApplicationFocusSubscribers[index].OnApplicationFocus(hasFocus);
        }

        lastApplicationFocusStatus = hasFocus;
    }

    private void OnApplicationQuit() {
        // Avoid multiple calls by Unity
        if (applicationQuitCalled) {
            return;
        }

        int onApplicationQuitSubscribersCount = onApplicationQuitSubscribers.Count;
        for (int index = 0; index < onApplicationQuitSubscribersCount; index++) {
            onApplicationQuitSubscribers[index].OnApplicationQuit();
        }

        // The quit flag is set and scene events are unhooked only after every quit subscriber has
        // run.
        applicationQuitCalled = true;
        Cleanup();
    }

    /// <summary>
    /// Called by GameGlobals after creation; scene events reach subscribers only from here on, and
    /// Cleanup removes the same handlers on quit.
    /// </summary>
    void IGameGlobalsMemeber.Initialize() {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void Cleanup() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }
}
