namespace Helper.System.Locker
{
	/// <summary>
	/// The lock held around a Samurai item while it is read.
	/// </summary>
	class CLocker
	{
		public void Lock()
		{
			global::System.Threading.Monitor.Enter(this);
		}

		public void Unlock()
		{
			global::System.Threading.Monitor.Exit(this);
		}
	}
}
