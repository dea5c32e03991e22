using UnityEngine;

/// <summary>
/// Small extensions the scripts call on engine types.
/// </summary>
public static class UnityExtensions
{
    /// <summary>
    /// A point on the ground plane: x stays x, y becomes z.
    /// </summary>
    public static Vector3 X0Y(this Vector2 vector)
    {
        return new Vector3(vector.x, 0f, vector.y);
    }

    /// <summary>
    /// Clears the trail so a pooled object does not draw a streak from where it was despawned.
    /// </summary>
    public static void ResetTrailRenderer(this TrailRenderer trail, MonoBehaviour owner)
    {
        trail.Clear();
    }
}
