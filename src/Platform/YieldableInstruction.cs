using UnityEngine;

namespace Platform
{
	/// <summary>
	/// Yield instruction for work that finishes later: a coroutine waits on it until it is done, cancelled or timed out.
	/// </summary>
	public abstract class YieldableInstruction : CustomYieldInstruction
	{
		/// <summary>
		/// Set by whoever runs the work. Starts true, so an instruction that was never started does not block a yield.
		/// </summary>
		public bool isDone = true;

		private float timeoutTime = -1f;

		public override bool keepWaiting
		{
			get
			{
				// A started timeout ends the wait once its real time has passed.
				if (isDone == false && timeoutTime >= 0f && Time.realtimeSinceStartup >= timeoutTime)
				{
					isDone = true;
				}

				return isDone == false;
			}
		}

		/// <summary>
		/// Stops waiting for the work; an answer arriving later changes nothing for the waiters.
		/// </summary>
		public void Cancel()
		{
			isDone = true;
			timeoutTime = -1f;
		}

		/// <summary>
		/// Ends the wait after the given real-time seconds if the work has not finished by then.
		/// </summary>
		public void StartTimeout(float seconds)
		{
			timeoutTime = Time.realtimeSinceStartup + seconds;
		}
	}
}
