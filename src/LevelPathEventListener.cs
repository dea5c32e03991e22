/*
 * Waits for one finger release after StartListening and turns it into either a chosen point on a
 * level path or a cancel. While it listens, camera movement and zoom are switched off. Touches
 * arrive through OnInputTouch once the listener is subscribed to GameGlobals.GlobalMonoBehaviour.
 * A release over any UI element invokes the cancel callback, hides the abort buttons and calls
 * Change on the bombardment and reinforcement managers. Otherwise a physics ray looks for a
 * collider tagged path_collider and hands its hit point to the touched callback. Any release after
 * the start frame ends with StopListening, so each StartListening yields at most one callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public sealed class LevelPathEventListener : IOnInputTouchSubscriber, IEventSubscriber
{
    public bool IsListening { get; private set; }

    private GameObject[] abortButtons;
    private GameObject bomb;
    private GameObject reinforce;
    private readonly PointerEventData uiRaycastPointerEvent;
    private readonly List<RaycastResult> uiRaycastResults = new List<RaycastResult>(4);
    private readonly LevelPathTouchedEvent onLevelPathTouchedCallback;
    private readonly LevelPathTouchCanceledEvent onLevelPathTouchCanceledCallback;
    /// <summary>
    /// Restricts the physics ray to colliders on the "ground" layer.
    /// </summary>
    private readonly LayerMask touchLayerMask = (LayerMask)LayerMask.GetMask("ground");
    /// <summary>
    /// RaycastNonAlloc writes at most four hits here, and any further hits along the ray are
    /// dropped.
    /// </summary>
    private readonly RaycastHit[] touchRaycastHits = new RaycastHit[4];
    /// <summary>
    /// Frame in which listening began; touches seen in that same frame are ignored, so a release
    /// ending in that frame is not taken as the choice.
    /// </summary>
    private int startFrameNumber;
    private readonly int cachedHashCode;

    public LevelPathEventListener([NotNull] LevelPathTouchedEvent onLevelPathTouchedCallback,
                                  [CanBeNull] LevelPathTouchCanceledEvent onLevelPathTouchCanceledCallback = null)
    {
        // RuntimeHelpers.GetHashCode gives the identity hash and ignores any override, so the
        // value stays fixed for this object's lifetime.
        cachedHashCode = RuntimeHelpers.GetHashCode(this);

        this.onLevelPathTouchedCallback = onLevelPathTouchedCallback;
        this.onLevelPathTouchCanceledCallback = onLevelPathTouchCanceledCallback;
        // Captures whichever EventSystem is current at construction; the raycast itself later uses
        // EventSystem.current.
        uiRaycastPointerEvent = new PointerEventData(EventSystem.current);
    }

    public void StartListening()
    {
        if (IsListening)
        {
            return;
        }

        // FindObjectOfType returns null when the scene has no CameraMovement, and then the next
        // line throws.
        var cameraMovement = UnityEngine.Object.FindObjectOfType<CameraMovement>();
        cameraMovement.m_canCameraMove = false;
        cameraMovement.m_canCameraZoom = false;
        startFrameNumber = Time.frameCount;
        GameGlobals.GlobalMonoBehaviour.Subscribe(this);
        IsListening = true;
    }

    public void StopListening()
    {
        if (!IsListening)
        {
            return;
        }

        // abortButtons stays null until the first touch callback fills it, hence the check.
        if (abortButtons != null)
        {
            foreach (var abortButton in abortButtons)
            {
                abortButton.SetActive(false);
            }
        }
        GameGlobals.GlobalMonoBehaviour.Unsubscribe(this);
        var cameraMovement = UnityEngine.Object.FindObjectOfType<CameraMovement>();
        cameraMovement.m_canCameraMove = true;
        cameraMovement.m_canCameraZoom = true;
        IsListening = false;
    }

    void IOnInputTouchSubscriber.OnInputTouch(Touch touch)
    {
        // These tag lookups run on every touch callback, before the frame and phase filters below.
        abortButtons = GameObject.FindGameObjectsWithTag("abortButton");
        bomb = GameObject.FindGameObjectWithTag("Bombard");
        reinforce = GameObject.FindGameObjectWithTag("Reinforce");
        if (startFrameNumber == Time.frameCount)
        {
            return;
        }

        if (touch.phase != TouchPhase.Ended)
        {
            return;
        }

        uiRaycastPointerEvent.position = touch.position;
        // Any UI hit under the finger, of any kind, counts as a tap on the interface and cancels
        // the choice.
        EventSystem.current.RaycastAll(uiRaycastPointerEvent, uiRaycastResults);
        if (uiRaycastResults.Count > 0)
        {
            onLevelPathTouchCanceledCallback?.Invoke();
            foreach(var AbortButton in abortButtons)
            {
                AbortButton.SetActive(false);
            }
            // FindGameObjectWithTag returns null when no object has the tag, and these calls then
            // throw before StopListening is reached.
            bomb.GetComponent<BombardmentManager>().Change();
            reinforce.GetComponent<ReinforcementsManager>().Change();
            StopListening();
            return;
        }

        // The ray reaches at most 36 world units from the camera.
        var hitCount = Physics.RaycastNonAlloc(GameGlobals.MainCamera.ScreenPointToRay(touch.position), touchRaycastHits, 36f, touchLayerMask);
        if (hitCount == 0)
        {
            StopListening();
            return;
        }

        var tagCheck = false;
        var pathHitIndex = 0;
        // Takes the first path_collider in buffer order, which is not sorted by distance, so it
        // need not be the nearest path hit.
        for (var i = 0; i < hitCount; i++)
        {
            if (touchRaycastHits[i].collider.CompareTag("path_collider"))
            {
                tagCheck = true;
                pathHitIndex = i;
                break;
            }
            if (!tagCheck)
            {
                Debug.Log("bye");
            }
        }

        if (!tagCheck)
        {
            StopListening();
            return;
        }

        // The world-space point where the ray met the path collider.
        onLevelPathTouchedCallback.Invoke(touchRaycastHits[pathHitIndex].point);
        StopListening();
    }

    int IEventSubscriber.GetCachedHashCode()
    {
        return cachedHashCode;
    }
}
