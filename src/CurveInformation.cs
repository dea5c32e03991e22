using UnityEngine;

/// <summary>
/// Captures information on curved projectiles in an encapsulation class.
/// </summary>
public struct CurveInformation
{
	/// <summary>
	/// The distance travelled so far along the curve.
	/// </summary>
	public float			distanceTravelled;

	/// <summary>
	/// The total distance from the start position to the target position
	/// (along the curve).
	/// </summary>
	public float			totalDistance;

	/// <summary>
	/// The position the projectile is trying to reach.
	/// </summary>
	public Vector3			targetPosition;

	/// <summary>
	/// The start position of the projectile.
	/// </summary>
	public Vector3			startPosition;

	/// <summary>
	/// The peak height.
	/// </summary>
	public float			peakHeight;
}
