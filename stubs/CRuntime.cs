// Stand-in for the C runtime: operator new and delete over one arena below 2 GiB (the code keeps
// pointers in 4-byte fields), and strchr, _strnicmp and _unlink, done by libc through DllImport.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    const long ArenaAddress = 0x10000000L;
    const long ArenaSize = 0x10000000L;

    static readonly object arenaLock = new object();
    static long arenaTop;
    static long arenaEnd;
    static readonly Dictionary<int, uint> arenaBlockSizes = new Dictionary<int, uint>();
    static readonly Dictionary<uint, Stack<int>> arenaFreeBlocks = new Dictionary<uint, Stack<int>>();

    [DllImport("libc")]
    static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc", EntryPoint = "strchr")]
    internal static extern sbyte* strchrConst(sbyte* _String, int _Ch);

    [DllImport("libc", EntryPoint = "strncasecmp")]
    internal static extern int _strnicmp(sbyte* _Str1, sbyte* _Str2, uint _MaxCount);

    [DllImport("libc", EntryPoint = "unlink")]
    internal static extern int _unlink(sbyte* _FileName);

    /// <summary>
    /// operator new: a zeroed block from the arena, which libc maps on first use at 0x10000000
    /// (read and write, private and anonymous). Freed blocks of the same rounded size are reused.
    /// </summary>
    internal static void* @new(uint size)
    {
        uint rounded = Math.Max(16u, (size + 15u) & ~15u);
        lock (arenaLock)
        {
            if (arenaTop == 0)
            {
                long mapped = (long)mmap((IntPtr)ArenaAddress, (UIntPtr)(ulong)ArenaSize, 3, 0x22, -1, IntPtr.Zero);
                if (mapped == -1 || mapped + ArenaSize > 0x80000000L)
                {
                    throw new OutOfMemoryException("no arena below 2 GiB");
                }
                arenaTop = mapped;
                arenaEnd = mapped + ArenaSize;
            }
            int block;
            if (arenaFreeBlocks.TryGetValue(rounded, out Stack<int> free) && free.Count != 0)
            {
                block = free.Pop();
                for (int offset = 0; offset < rounded; offset += 8)
                {
                    *(long*)(block + offset) = 0L;
                }
            }
            else
            {
                if (arenaTop + rounded > arenaEnd)
                {
                    throw new OutOfMemoryException("arena exhausted");
                }
                block = (int)arenaTop;
                arenaTop += rounded;
            }
            arenaBlockSizes[block] = rounded;
            return (void*)block;
        }
    }

    /// <summary>
    /// operator delete: gives the block back for reuse; null does nothing.
    /// </summary>
    internal static void delete(void* block, ulong size)
    {
        if (block == null)
        {
            return;
        }
        lock (arenaLock)
        {
            uint rounded = arenaBlockSizes[(int)block];
            arenaBlockSizes.Remove((int)block);
            if (!arenaFreeBlocks.TryGetValue(rounded, out Stack<int> free))
            {
                arenaFreeBlocks[rounded] = free = new Stack<int>();
            }
            free.Push((int)block);
        }
    }

    /// <summary>
    /// A NUL-ended copy of value in the arena, for text handed to the code.
    /// </summary>
    internal static sbyte* ArenaText(string value)
    {
        byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
        byte* text = (byte*)@new((uint)bytes.Length + 1u);
        Marshal.Copy(bytes, 0, (IntPtr)text, bytes.Length);
        return (sbyte*)text;
    }
}
