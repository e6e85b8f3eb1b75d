/// <summary>
/// The facade module's functions: the Windows calls of NativeMethods, the proxy's destructor (ama) and its delete.
/// </summary>
unsafe class Module1 : NativeMethods
{
	public static void ama(CVepProxy pProxy)
	{
		pProxy.Unadvise();
	}

	public static void delete(CVepProxy pProxy)
	{
		pProxy.Close();
	}
}
