// Stand-in for the Windows and C++ runtime calls that the library makes (kernel32's critical sections and
// events, oleaut32's SysStringLen, ole32's CoFreeUnusedLibrariesEx, C++ operator new/delete, std::vector),
// which this machine does not have: each does the same work with .NET (Monitor, EventWaitHandle, GCHandle,
// native memory).
using System;
using System.Runtime.InteropServices;
using System.Threading;

public struct _RTL_CRITICAL_SECTION
{
    public IntPtr LockObject;   // GCHandle of the object that Monitor locks
}

public unsafe class NativeMethods
{
    public static void* @new(int size)
    {
        return NativeMemory.AllocZeroed((nuint)size);
    }

    public static void delete(void* p)
    {
        NativeMemory.Free(p);
    }

    public static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* pCritical)
    {
        pCritical->LockObject = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));
    }

    public static void EnterCriticalSection(_RTL_CRITICAL_SECTION* pCritical)
    {
        Monitor.Enter(GCHandle.FromIntPtr(pCritical->LockObject).Target);
    }

    public static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* pCritical)
    {
        Monitor.Exit(GCHandle.FromIntPtr(pCritical->LockObject).Target);
    }

    public static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* pCritical)
    {
        GCHandle.FromIntPtr(pCritical->LockObject).Free();
        pCritical->LockObject = IntPtr.Zero;
    }

    public static void* CreateEventW(void* pAttributes, int manualReset, int initialState, char* pName)
    {
        EventResetMode mode = (manualReset != 0) ? EventResetMode.ManualReset : EventResetMode.AutoReset;
        return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(new EventWaitHandle(initialState != 0, mode)));
    }

    static EventWaitHandle Event(void* hEvent)
    {
        return (EventWaitHandle)GCHandle.FromIntPtr((IntPtr)hEvent).Target;
    }

    public static int SetEvent(void* hEvent)
    {
        return Event(hEvent).Set() ? 1 : 0;
    }

    public static int ResetEvent(void* hEvent)
    {
        return Event(hEvent).Reset() ? 1 : 0;
    }

    // WAIT_OBJECT_0 when the event is set, WAIT_TIMEOUT when the time runs out; INFINITE is uint.MaxValue
    public static uint WaitForSingleObject(void* hEvent, uint milliseconds)
    {
        return Event(hEvent).WaitOne(milliseconds == uint.MaxValue ? -1 : (int)milliseconds) ? 0u : 0x102u;
    }

    public static int CloseHandle(void* hObject)
    {
        GCHandle handle = GCHandle.FromIntPtr((IntPtr)hObject);
        ((IDisposable)handle.Target).Dispose();
        handle.Free();
        return 1;
    }

    // a BSTR's length in characters stands in the four bytes before it, in bytes
    public static uint SysStringLen(char* bstr)
    {
        return (bstr == null) ? 0u : (uint)(((int*)bstr)[-1] / 2);
    }

    // no COM library is loaded here, so there is none to unload
    public static void CoFreeUnusedLibrariesEx(uint unloadDelay, uint reserved)
    {
    }
}

namespace std
{
    public unsafe struct vector
    {
        public void* First;
        public void* Last;
        public void* End;

        // an empty vector in native memory
        public static vector* InternalAlloc()
        {
            return (vector*)NativeMethods.@new(sizeof(vector));
        }
    }
}
