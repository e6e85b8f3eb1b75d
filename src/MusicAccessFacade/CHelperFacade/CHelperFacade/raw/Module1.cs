/// <summary>
/// The facade module's functions: the Windows calls of NativeMethods, the proxy's destructor (Destruct) and delete.
/// </summary>
unsafe class Module1 : NativeMethods
{
	/// <summary>
	/// Stops the proxy's notifications only; closing the proxy is left to delete.
	/// </summary>
	public static void Destruct(CVepProxy pProxy)
	{
		pProxy.Unadvise();
	}

	public static void delete(CVepProxy pProxy)
	{
		pProxy.Close();
	}
}
