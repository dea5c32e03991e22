/*
 * Delegates for a path touch at a world position and a cancel.
 */
using UnityEngine;

public delegate void LevelPathTouchedEvent(Vector3 position);

public delegate void LevelPathTouchCanceledEvent();
