// Stand-in for the Win32 API that the net-file download calls: file attributes, environment
// variables, registry values (a key handle stands for an open Microsoft.Win32.RegistryKey) and
// window messages (a window is a procedure registered under a handle; posted messages wait for the
// owner to deliver).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

internal struct HKEY__ { }
internal struct _SYSTEMTIME { }

internal unsafe partial class Module1
{
    internal delegate int WindowProcedure(uint Msg, uint wParam, uint lParam);

    static readonly object win32Lock = new object();
    static int lastHandle;
    static readonly Dictionary<int, WindowProcedure> windows = new Dictionary<int, WindowProcedure>();
    static readonly Queue<uint[]> postedMessages = new Queue<uint[]>();
    static readonly Dictionary<int, RegistryKey> registryKeys = new Dictionary<int, RegistryKey>();

    internal static uint GetFileAttributesA(sbyte* lpFileName)
    {
        string path = Marshal.PtrToStringAnsi((IntPtr)lpFileName);
        return Directory.Exists(path) ? 0x10u : File.Exists(path) ? 0x80u : uint.MaxValue;
    }

    /// <summary>
    /// Copies the value and its NUL and returns its length; a buffer too small returns the size
    /// needed, an unset variable 0.
    /// </summary>
    internal static uint GetEnvironmentVariableA(sbyte* lpName, sbyte* lpBuffer, uint nSize)
    {
        string value = Environment.GetEnvironmentVariable(Marshal.PtrToStringAnsi((IntPtr)lpName));
        if (value == null)
        {
            return 0u;
        }
        byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
        if (nSize < bytes.Length + 1)
        {
            return (uint)bytes.Length + 1u;
        }
        Marshal.Copy(bytes, 0, (IntPtr)lpBuffer, bytes.Length);
        lpBuffer[bytes.Length] = 0;
        return (uint)bytes.Length;
    }

    /// <summary>
    /// The handle that stands for an open registry key.
    /// </summary>
    internal static HKEY__* OpenKeyHandle(RegistryKey key)
    {
        lock (win32Lock)
        {
            registryKeys[++lastHandle] = key;
            return (HKEY__*)lastHandle;
        }
    }

    /// <summary>
    /// Writes a REG_SZ value; 0 on success, else a Win32 error code.
    /// </summary>
    internal static int RegSetValueExA(HKEY__* hKey, sbyte* lpValueName, uint Reserved, uint dwType, byte* lpData, uint cbData)
    {
        RegistryKey key;
        lock (win32Lock)
        {
            if (!registryKeys.TryGetValue((int)hKey, out key))
            {
                return 6;
            }
        }
        try
        {
            key.SetValue(Marshal.PtrToStringAnsi((IntPtr)lpValueName), Marshal.PtrToStringAnsi((IntPtr)lpData, (int)cbData).TrimEnd('\0'));
            return 0;
        }
        catch (Exception e) when (e is UnauthorizedAccessException || e is IOException || e is ObjectDisposedException)
        {
            return 5;
        }
    }

    /// <summary>
    /// Registers a window procedure and returns the window's handle.
    /// </summary>
    internal static int CreateWindow(WindowProcedure procedure)
    {
        lock (win32Lock)
        {
            windows[++lastHandle] = procedure;
            return lastHandle;
        }
    }

    internal static int SendMessageA(void* hWnd, uint Msg, uint wParam, uint lParam)
    {
        WindowProcedure procedure;
        lock (win32Lock)
        {
            if (!windows.TryGetValue((int)hWnd, out procedure))
            {
                return 0;
            }
        }
        return procedure(Msg, wParam, lParam);
    }

    internal static int PostMessageA(void* hWnd, uint Msg, uint wParam, uint lParam)
    {
        lock (win32Lock)
        {
            if (!windows.ContainsKey((int)hWnd))
            {
                return 0;
            }
            postedMessages.Enqueue(new uint[] { (uint)hWnd, Msg, wParam, lParam });
            Monitor.PulseAll(win32Lock);
            return 1;
        }
    }

    /// <summary>
    /// The owner's message loop: waits up to the timeout for a posted message and delivers it to its
    /// window. False when none came.
    /// </summary>
    internal static bool DispatchMessage(int millisecondsTimeout)
    {
        uint[] message;
        lock (win32Lock)
        {
            if (postedMessages.Count == 0 && !Monitor.Wait(win32Lock, millisecondsTimeout))
            {
                return false;
            }
            message = postedMessages.Dequeue();
        }
        SendMessageA((void*)message[0], message[1], message[2], message[3]);
        return true;
    }
}
