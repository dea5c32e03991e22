namespace Platform
{
	/// <summary>
	/// Platform task that can be yielded and checked if it is done and supports also canceling.
	/// </summary>
	public class PlatformTask : YieldableInstruction
	{
		/// <summary>
		/// Was the action this task was ran for successfully completed?
		/// </summary>
		public bool wasSuccessful;
	}

	/// <summary>
	/// Platform task that can be yielded and checked if it is done and supports also canceling.
	/// It also stores data to a struct that must be defined as generic type argument.
	/// </summary>
	/// <typeparam name="T">Struct to store task data to.</typeparam>
	public class PlatformTask<T> : PlatformTask where T : struct
	{
		/// <summary>
		/// Holds the results written by the success callbacks; it is not cleared between attempts.
		/// </summary>
		public T data = new T();
	}
}
