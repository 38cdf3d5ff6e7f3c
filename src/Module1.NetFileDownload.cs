/*
 * Runs a file download on a background thread and reports its outcome to a dialog, alongside
 * string, heap, vector and OLE date helpers that work on raw object memory. StartDownloadNetFile
 * marks the CGetNetFile as running and starts ProcDownloadNetFile. That thread opens the URL held
 * at +4, copies it to the local path at +76 and rejects a copy that starts with an HTML tag. It
 * then deletes the copy when the status word at +140 is nonzero and ends the run, skipping every
 * stage once the stop byte at +144 is set. The open stream passes from NetFileOpenSource to
 * NetFileCopyToLocal through a locked dictionary keyed by the object's address. NetFileEnd posts
 * the status in the low word of a WM_USER + 1 message, and the dialog's NetFileDlgOnNotice splits
 * it and shows a matching text in its status line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// Runs MedianOfThree over sample positions of an array of 24-byte strings. count is the
    /// distance from _First to _Last in elements, and _Last is itself passed as an element. Above
    /// 40, nine positions in three groups go through MedianOfThree, then a fourth call on the group
    /// centres; otherwise a single call on _First, _Mid and _Last.
    /// </summary>
    internal static unsafe void GuessMedian(std.basic_string* _First, std.basic_string* _Mid, std.basic_string* _Last, std.less _Pred)
    {
        int count = (int)(((long)_Last - (long)_First) / 24L);
        if (40 < count)
        {
            // Example: count 100 gives eighth = 101 >> 3 = 12, so step is 288 bytes and twoSteps
            // 576; the groups are First, +12, +24; Mid -12, Mid, Mid +12; and Last -24, Last -12,
            // Last, counted in elements.
            int eighth = count + 1 >> 3;
            int twoSteps = (eighth << 1) * 24;
            int step = eighth * 24;
            MedianOfThree(_First, (std.basic_string*)((int)_First + step), (std.basic_string*)((int)_First + twoSteps), _Pred);
            MedianOfThree((std.basic_string*)((int)_Mid - step), _Mid, (std.basic_string*)((int)_Mid + step), _Pred);
            std.basic_string* _Mid3 = (std.basic_string*)((int)_Last - step);
            MedianOfThree((std.basic_string*)((int)_Last - twoSteps), _Mid3, _Last, _Pred);
            // Uses the centre of each group (First +12, _Mid, Last -12), so it must come after the
            // three group calls have settled those slots.
            MedianOfThree((std.basic_string*)((int)_First + step), _Mid, _Mid3, _Pred);
        }
        else
        {
            MedianOfThree(_First, _Mid, _Last, _Pred);
        }
    }

    /// <summary>
    /// The ordering is "less than" by StringCompare, which is the same comparison the heap routines
    /// below use.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringLess(std.less* _This, std.basic_string* _Left, std.basic_string* _Right)
    {
        // Equal strings compare 0 and so give false, which keeps the ordering strict.
        return StringCompare(_Left, _Right) < 0;
    }

    /// <summary>
    /// Copies the 4-byte values read through _Val1 and _Val2 into offsets 0 and 4 of the pair and
    /// returns the pair.
    /// </summary>
    internal static unsafe std.jr* PairInit(std.jr* _Pair, std.basic_string** _Val1, std.basic_string** _Val2)
    {
        *(int*)_Pair = *(int*)_Val1;
        *(int*)((int)_Pair + 4) = *(int*)_Val2;
        return _Pair;
    }

    /// <summary>
    /// Moves the hole down toward the bottom, always following the larger child. It then lets
    /// PushHeap push _Val back up, but never above _Idx.
    /// </summary>
    internal static unsafe void PopHeapHole(std.basic_string* _First, int _Hole, int _Bottom, std.basic_string* _Val, std.less _Pred)
    {
        // _Idx keeps the starting hole as the ceiling that PushHeap must not climb past.
        int _Idx = _Hole;
        int child = _Hole;
        // Every index below maxNonLeaf has both children inside the range, so the descent runs
        // only while that holds; _Bottom 6 gives 2 and _Bottom 7 gives 3.
        int maxNonLeaf = _Bottom - 1 >> 1;
        if (_Hole < maxNonLeaf)
        {
            do
            {
                // Takes the right child at 2 * child + 2 and drops to the left one just before it
                // only when the right compares less, so ties go to the right child.
                child = child * 2 + 2;
                int offset = child * 24;
                if (StringCompare((std.basic_string*)((int)_First + offset), (std.basic_string*)((int)_First + offset - 24)) < 0)
                {
                    child = child - 1;
                }
                // The chosen child moves up into the hole, and the hole descends to that child's
                // slot.
                StringAssign((std.basic_string*)((int)_First + _Hole * 24), (std.basic_string*)((int)_First + child * 24));
                _Hole = child;
            }
            while (child < maxNonLeaf);
        }
        // With an even _Bottom, index maxNonLeaf has only a left child, the last element. Example:
        // _Bottom 6, descent ends at 2, so element 5 moves into slot 2 and the hole becomes 5.
        if (child == maxNonLeaf && _Bottom % 2 == 0)
        {
            StringAssign((std.basic_string*)((int)_First + _Hole * 24), (std.basic_string*)((int)_First + _Bottom * 24 - 24));
            _Hole = _Bottom - 1;
        }
        // _Val is then pushed back up from the final hole, stopping at _Idx.
        PushHeap(_First, _Hole, _Idx, _Val, _Pred);
    }

    /// <summary>
    /// Copies [_First, _Last) into the range that ends at _Dest, last element first, and returns
    /// the start of the copy. Copying from the back lets a range shift toward higher addresses
    /// within one array without overwriting elements before they are read. An empty range returns
    /// _Dest unchanged.
    /// </summary>
    internal static unsafe std.basic_string* CopyBackward(std.basic_string* _First, std.basic_string* _Last, std.basic_string* _Dest)
    {
        std.basic_string* dest = _Dest;
        std.basic_string* source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (std.basic_string*)((int)source - 24);
                dest = (std.basic_string*)((int)dest - 24);
                StringAssign(dest, source);
            }
            while (source != _First);
        }
        return dest;
    }

    internal static unsafe std.jo* TupleInit(std.jo* _This, std._Exact_args_t _Tag, int* _This_arg)
    {
        *(int**)_This = _This_arg;
        return _This;
    }

    internal static unsafe std.hl* cuf(std.hl* _This)
    {
        return _This;
    }

    /// <summary>
    /// Moves the pointer stored at _Where by _Off strings of 24 bytes each; a negative _Off moves
    /// it back.
    /// </summary>
    internal static unsafe void Advance(std.basic_string** _Where, int _Off, std.random_access_iterator_tag _Tag)
    {
        *(int*)_Where = *(int*)_Where + _Off * 24;
    }

    internal static unsafe std.jp* TupleInit(std.jp* _This, std._Exact_args_t _Tag, ExtensionMenuMap.MapKey* _This_arg)
    {
        *(ExtensionMenuMap.MapKey**)_This = _This_arg;
        return _This;
    }

    internal static unsafe std.hn* cum(std.hn* _This)
    {
        return _This;
    }

    internal static unsafe std.basic_string* cup(std.basic_string* _This)
    {
        return _This;
    }

    /// <summary>
    /// Constructs the string at _Ptr as a copy of _Val through StringInit.
    /// </summary>
    internal static unsafe void ConstructString(std.hs* _Alloc, std.basic_string* _Ptr, std.basic_string* _Val)
    {
        StringInit(_Ptr, _Val);
    }

    /// <summary>
    /// Initialises the tree at the same address through StringListTreeInit and returns the map.
    /// </summary>
    internal static unsafe std.gy* StringListMapInit(std.gy* _This)
    {
        StringListTreeInit((std.hj*)_This);
        return _This;
    }

    internal static unsafe uint MaxSize(std.gq* _This)
    {
        return 134217727u;
    }

    internal static unsafe std.hb* MenuMapInit(std.hb* _This)
    {
        MenuTreeInit((std.hk*)_This);
        return _This;
    }

    internal static unsafe uint MaxSize(std.gr* _This)
    {
        return 89478485u;
    }

    internal static unsafe uint MaxSize(std.he* _Alloc)
    {
        return 134217727u;
    }

    internal static unsafe std.he* GetAllocator(std.gs* _This)
    {
        return (std.he*)_This;
    }

    internal static unsafe uint MaxSize(std.hh* _Alloc)
    {
        return 89478485u;
    }

    internal static unsafe std.hh* GetAllocator(std.gu* _This)
    {
        return (std.hh*)_This;
    }

    internal static unsafe std.he* GetAllocator(std.hd* _This)
    {
        return (std.he*)_This;
    }

    internal static unsafe std.hh* GetAllocator(std.hg* _This)
    {
        return (std.hh*)_This;
    }

    internal static unsafe std.basic_string** cvb(std.basic_string** _This)
    {
        return _This;
    }

    internal static unsafe void PushHeap(std.basic_string* _First, int _Hole, int _Top, std.basic_string* _Val, std.less _Pred)
    {
        // The parent of index i is (i - 1) >> 1: hole 5 gives parent 2, and hole 2 gives parent 0.
        int parent = _Hole - 1 >> 1;
        if (_Top < _Hole)
        {
            do
            {
                std.basic_string* parentItem = (std.basic_string*)((int)_First + parent * 24);
                // A parent equal to _Val also stops the climb, so equal strings stay above it.
                if (StringCompare(parentItem, _Val) >= 0)
                {
                    break;
                }
                StringAssign((std.basic_string*)((int)_First + _Hole * 24), parentItem);
                _Hole = parent;
                parent = parent - 1 >> 1;
            }
            while (_Top < _Hole);
        }
        // Runs also when the loop never moved anything, so _Val always lands in a slot between
        // _Hole and _Top.
        StringAssign((std.basic_string*)((int)_First + _Hole * 24), _Val);
    }

    /// <summary>
    /// Copies the top element to _Dest before the sift, because PopHeapHole overwrites slot 0. It
    /// then refills the heap over the elements before _Last with _Val sifted from hole 0.
    /// </summary>
    internal static unsafe void PopHeap(std.basic_string* _First, std.basic_string* _Last, std.basic_string* _Dest, std.basic_string* _Val, std.less _Pred)
    {
        StringAssign(_Dest, _First);
        PopHeapHole(_First, 0, (int)(((long)_Last - (long)_First) / 24L), _Val, _Pred);
    }

    /// <summary>
    /// Same walk as the three-argument CopyBackward, but it moves _Last and _Dest themselves and
    /// returns the final _Dest.
    /// </summary>
    internal static unsafe std.basic_string* CopyBackward(std.basic_string* _First, std.basic_string* _Last, std.basic_string* _Dest, std._General_ptr_iterator_tag _Tag)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (std.basic_string*)((int)_Last - 24);
                _Dest = (std.basic_string*)((int)_Dest - 24);
                StringAssign(_Dest, _Last);
            }
            while (_Last != _First);
        }
        return _Dest;
    }

    internal static unsafe std.js* TupleValInit(std.js* _This, int* _Arg)
    {
        *(int**)_This = _Arg;
        return _This;
    }

    /// <summary>
    /// Stores the int that the pointer in _Val1 points to. It then zeroes the three words at +4,
    /// the first, last and end layout that StringVectorEmpty and StringVectorEmplaceBack read, so
    /// the second member starts as an empty vector.
    /// </summary>
    internal static unsafe std.hl* PairInit(std.hl* _This, std.piecewise_construct_t _Tag, std.jo* _Val1, std.gk* _Val2)
    {
        *(int*)_This = **(int**)_Val1;
        std.hp* items = (std.hp*)((int)_This + 4);
        *(int*)items = 0;
        *(int*)((int)items + 4) = 0;
        *(int*)((int)items + 8) = 0;
        return _This;
    }

    internal static unsafe std.gx* cvh(std.gq* _This, std.gx* _Node, std.hl* _Val)
    {
        return _Node;
    }

    internal static unsafe std.jt* TupleValInit(std.jt* _This, ExtensionMenuMap.MapKey* _Arg)
    {
        *(ExtensionMenuMap.MapKey**)_This = _Arg;
        return _This;
    }

    internal static unsafe std.ha* cvl(std.gr* _This, std.ha* _Node, std.hn* _Val)
    {
        return _Node;
    }

    /// <summary>
    /// Builds the pair exactly as the piecewise PairInit above does.
    /// </summary>
    internal static unsafe std.hl* PairInit(std.hl* _This, std.jo* _Val1, std.gk* _Val2, std.gf _Indices1, std.ge _Indices2)
    {
        *(int*)_This = **(int**)_Val1;
        std.hp* items = (std.hp*)((int)_This + 4);
        *(int*)items = 0;
        *(int*)((int)items + 4) = 0;
        *(int*)((int)items + 8) = 0;
        return _This;
    }

    internal static unsafe std.basic_string* cvp(std.basic_string* _This)
    {
        return _This;
    }

    internal static unsafe void cvs(std.eb* _Left, std.eb* _Right)
    {
    }

    internal static unsafe std.jo* cvt(std.jo* _This)
    {
        return _This;
    }

    /// <summary>
    /// Returns the pointer that TupleInit stored in the tuple's first word.
    /// </summary>
    internal static unsafe int* TupleGet(std.jo* _Tuple)
    {
        return *(int**)_Tuple;
    }

    internal static unsafe std.jp* cvv(std.jp* _This)
    {
        return _This;
    }

    internal static unsafe ExtensionMenuMap.MapKey* TupleGet(std.jp* _Tuple)
    {
        return *(ExtensionMenuMap.MapKey**)_Tuple;
    }

    internal static unsafe void cvs(std.eb* _Left, std.eb* _Right, std.bt _Tag)
    {
    }

    internal static unsafe ExtensionMenuMap.MapKey* cvx(ExtensionMenuMap.MapKey* _This)
    {
        return _This;
    }

    internal static unsafe std._Unused_parameter* cvy(std._Unused_parameter* _This, std.bf* _Arg)
    {
        return _This;
    }

    /// <summary>
    /// An offset equal to the current length is accepted; only a larger one reaches
    /// ThrowOutOfRange.
    /// </summary>
    internal static unsafe void StringCheckOffset(std.ed* _This, uint _Off)
    {
        if (*(uint*)((int)_This + 16) < _Off)
        {
            ThrowOutOfRange();
        }
    }

    /// <summary>
    /// Appends all of _Right. Its text lies inside the object while the capacity at +20 is below
    /// 16, otherwise at the pointer in its first word. The length comes from +16, not from a scan
    /// for a terminator.
    /// </summary>
    internal static unsafe std.basic_string* StringAppend(std.basic_string* _This, std.basic_string* _Right)
    {
        sbyte* text = (sbyte*)_Right;
        if (16u <= *(uint*)((int)_Right + 20))
        {
            text = *(sbyte**)_Right;
        }
        return StringAppend(_This, text, *(uint*)((int)_Right + 16));
    }

    internal static unsafe std.basic_string* StringAddAssign(std.basic_string* _This, std.basic_string* _Right)
    {
        return StringAppend(_This, _Right);
    }

    internal static unsafe uint StringSize(std.basic_string* _This)
    {
        return *(uint*)((int)_This + 16);
    }

    /// <summary>
    /// Status values: 0 for success and 1 to 4 for the outcomes set by the download stages and
    /// NetFileStop, as listed in NetFileOutcome.
    /// </summary>
    internal static unsafe int NetFileStatus(CGetNetFile* _This)
    {
        return *(int*)((int)_This + 140);
    }

    /// <summary>
    /// The byte at +144 is the stop flag that ProcDownloadNetFile reads before each stage.
    /// </summary>
    internal static unsafe void NetFileSetStop(CGetNetFile* _This, [MarshalAs(UnmanagedType.U1)] bool signal)
    {
        *((byte*)_This + 144) = (byte)(signal ? 1 : 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetFileStopRequested(CGetNetFile* _This)
    {
        return 0 != *((byte*)_This + 144);
    }

    /// <summary>
    /// Sends WM_USER + 1 to the window at +72 and waits for the reply. The high word is hi and the
    /// low word is lw, so hi 2 and lw 5 give 0x00020005. NetFileDlgOnNotice splits it the same way.
    /// A zero id or a zero window sends nothing and returns 0.
    /// </summary>
    internal static unsafe int NetFileSendNotice(CGetNetFile* _This, ushort hi, ushort lw)
    {
        int result = 0;
        // The id from +68 becomes wParam, which the dialog matches against its stored ids to pick
        // a handler.
        uint id = NetFileMessageId(_This);
        if (id != 0)
        {
            uint window = *(uint*)((int)_This + 72);
            if (window != 0)
            {
                result = SendMessageA((void*)window, 1025u, id, (uint)((int)hi << 16 | lw));
            }
        }
        return result;
    }

    /// <summary>
    /// Same message as NetFileSendNotice, but posted, so it returns at once with no result.
    /// </summary>
    internal static unsafe void NetFilePostNotice(CGetNetFile* _This, ushort hi, ushort lw)
    {
        uint id = NetFileMessageId(_This);
        if (id != 0)
        {
            uint window = *(uint*)((int)_This + 72);
            if (window != 0)
            {
                PostMessageA((void*)window, 1025u, id, (uint)((int)hi << 16 | lw));
            }
        }
    }

    /// <summary>
    /// Deletes the local copy at +76 after any nonzero status, including 3 for an HTML page. IsFile
    /// returns false for a missing path or a directory, so neither reaches _unlink.
    /// </summary>
    internal static unsafe void NetFileDeleteFailedCopy(CGetNetFile* _This)
    {
        if (*(int*)((int)_This + 140) != 0)
        {
            std.basic_string* localFile = (std.basic_string*)((int)_This + 76);
            if (IsFile(localFile))
            {
                sbyte* text = (sbyte*)localFile;
                if (16u <= *(uint*)((int)localFile + 20))
                {
                    text = *(sbyte**)localFile;
                }
                _unlink(text);
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing while the state at +116 is 0. Otherwise it sets the status
    /// to 4, runs NetFileEnd, and returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetFileStop(CGetNetFile* _This)
    {
        // State 0 means no run is active, so there is nothing to stop.
        int state = *(int*)((int)_This + 116);
        if (state != 0)
        {
            // The flag is raised only for a running worker with a recorded thread id. A worker
            // that checks the flag after this skips its remaining stages, including its own
            // NetFileEnd, so it does not post a second notice after the status 4 posted here.
            if (state == 1 && *(int*)((int)_This + 112) != 0)
            {
                *((byte*)_This + 144) = 1;
            }
            *(int*)((int)_This + 140) = 4;
            NetFileEnd(_This, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Case-insensitive search for subs at each '&lt;' in s. The length of subs is counted first,
    /// and each '&lt;' is compared against that many bytes with _strnicmp. When no '&lt;' remains,
    /// strchrConst gives null, whose address is below s, and the loop ends. Example:
    /// "&lt;HTML&gt;&lt;body&gt;" with subs "&lt;html" matches at the first '&lt;'.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ContainsTag(CGetNetFile* _This, sbyte* s, uint slen, sbyte* subs)
    {
        sbyte* end = subs;
        if (*subs != 0)
        {
            do
            {
                end = (sbyte*)((int)end + 1);
            }
            while (*end != 0);
        }
        uint length = (uint)((int)end - (int)subs);
        sbyte* tag = strchrConst(s, '<');
        if ((uint)tag >= (uint)s)
        {
            do
            {
                if (_strnicmp(tag, subs, length) == 0)
                {
                    return true;
                }
                tag = strchrConst((sbyte*)((int)tag + 1), '<');
            }
            while ((uint)tag >= (uint)s);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDirectory(std.basic_string* path)
    {
        // An empty path is neither a file nor a directory.
        if (*(uint*)((int)path + 16) != 0)
        {
            uint capacity = *(uint*)((int)path + 20);
            sbyte* text = (sbyte*)path;
            if (16u <= capacity)
            {
                text = *(sbyte**)path;
            }
            // A path starting with a backslash returns false without asking the file system.
            if (*text != '\\')
            {
                uint fileAttr = GetFileAttributesA(text);
                // uint.MaxValue is INVALID_FILE_ATTRIBUTES for a missing or unreachable path, and
                // 0x10 is FILE_ATTRIBUTE_DIRECTORY.
                return fileAttr != uint.MaxValue && (fileAttr & 0x10u) != 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Same checks as IsDirectory, but true only for an existing entry without the directory bit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFile(std.basic_string* file)
    {
        if (*(uint*)((int)file + 16) != 0)
        {
            uint capacity = *(uint*)((int)file + 20);
            sbyte* text = (sbyte*)file;
            if (16u <= capacity)
            {
                text = *(sbyte**)file;
            }
            if (*text != '\\')
            {
                uint fileAttr = GetFileAttributesA(text);
                // Any existing entry without FILE_ATTRIBUTE_DIRECTORY counts as a file.
                return fileAttr != uint.MaxValue && (fileAttr & 0x10u) == 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Thread entry. Each stage runs only while the stop flag is clear, so a stop request skips all
    /// remaining stages, including the delete in NetFileDeleteFailedCopy.
    /// </summary>
    internal static unsafe uint ProcDownloadNetFile(void* pParam)
    {
        // pParam is the CGetNetFile address handed over by StartDownloadNetFile.
        CGetNetFile* download = (CGetNetFile*)pParam;
        // The flag is read only between stages, so a stage already running, such as the copy,
        // finishes before a stop takes effect.
        if (*((byte*)download + 144) == 0)
        {
            NetFileOpenSource(download);
        }
        if (*((byte*)download + 144) == 0)
        {
            NetFileCopyToLocal(download);
        }
        if (*((byte*)download + 144) == 0)
        {
            NetFileCheckCopy(download);
        }
        if (*((byte*)download + 144) == 0)
        {
            // Comes after NetFileCheckCopy, so a copy rejected as HTML (status 3) is deleted as
            // well.
            NetFileDeleteFailedCopy(download);
        }
        if (*((byte*)download + 144) == 0)
        {
            // Clears the running state and posts the status. A stopped run skips this because
            // NetFileStop has already done both.
            NetFileEnd(download, true);
        }
        *((byte*)download + 144) = 0;
        // The thread's exit code is the final status word.
        return (uint)*(int*)((int)pParam + 140);
    }

    /// <summary>
    /// Writes value as a REG_SZ under the name key. The result is true only when RegSetValueExA
    /// succeeds (returns 0). A null key returns false without writing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RegSetString(HKEY__* pItemKey, std.basic_string* key, std.basic_string* value)
    {
        if (pItemKey != null)
        {
            uint cbData = *(uint*)((int)value + 16);
            sbyte* valueText = (sbyte*)value;
            if (16u <= *(uint*)((int)value + 20))
            {
                valueText = *(sbyte**)value;
            }
            // The value text is picked by the same inline-or-pointer rule as every other string
            // here.
            byte* pvData = (byte*)valueText;
            sbyte* keyText = (sbyte*)key;
            if (16u <= *(uint*)((int)key + 20))
            {
                keyText = *(sbyte**)key;
            }
            if (RegSetValueExA(pItemKey, keyText, 0u, 1u, pvData, cbData) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures _Ptr up to its terminator and searches for that many bytes from _Off. The result is
    /// FindSubstring's: an offset, or uint.MaxValue when nothing matches.
    /// </summary>
    internal static unsafe uint StringFind(std.basic_string* _This, sbyte* _Ptr, uint _Off)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = (sbyte*)((int)end + 1);
            }
            while (*end != 0);
        }
        int length = (int)end - (int)_Ptr;
        sbyte* text = (sbyte*)_This;
        if (16u <= *(uint*)((int)_This + 20))
        {
            text = *(sbyte**)_This;
        }
        return FindSubstring(text, *(uint*)((int)_This + 16), _Off, _Ptr, (uint)length);
    }

    internal static unsafe uint StringLength(std.basic_string* _This)
    {
        return *(uint*)((int)_This + 16);
    }

    internal static unsafe std.basic_string* StringAddAssign(std.basic_string* _This, sbyte _Ch)
    {
        StringPushBack(_This, _Ch);
        return _This;
    }

    internal static unsafe std.basic_string* StringAddAssign(std.basic_string* _This, sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = (sbyte*)((int)end + 1);
            }
            while (*end != 0);
        }
        return StringAppend(_This, _Ptr, (uint)((int)end - (int)_Ptr));
    }

    /// <summary>
    /// Returns the offset of the first match at or after _Start_at, or uint.MaxValue. The
    /// subtraction in the first test runs only after _Needle_size &lt;= _Hay_size holds, so it
    /// cannot wrap, and a start too late for the needle to fit is rejected.
    /// </summary>
    internal static unsafe uint FindSubstring(sbyte* _Haystack, uint _Hay_size, uint _Start_at, sbyte* _Needle, uint _Needle_size)
    {
        if (_Needle_size <= _Hay_size && _Start_at <= _Hay_size - _Needle_size)
        {
            if (_Needle_size == 0)
            {
                // An empty needle matches at the start offset itself.
                return _Start_at;
            }
            // searchEnd is one past the last place a match can begin. Example: haystack "abcab"
            // (5), needle "ab" (2), start 1. searchEnd is offset 4, and the scan for 'a' checks 1,
            // 2 and 3 and stops at 3. The byte comparison then matches, and 3 is returned.
            sbyte* searchEnd = (sbyte*)((int)_Haystack + (int)_Hay_size - (int)_Needle_size + 1);
            sbyte* candidate = _Haystack + _Start_at;
            sbyte first = *_Needle;
            while (true)
            {
                uint remaining = (uint)((int)searchEnd - (int)candidate);
                sbyte* found = null;
                // Finds the next byte equal to the needle's first byte in [candidate, searchEnd);
                // none found gives null, which ends the search.
                if (remaining != 0)
                {
                    sbyte* scan = candidate;
                    while (*scan != first)
                    {
                        if (remaining == 1)
                        {
                            scan = null;
                            break;
                        }
                        remaining--;
                        scan = (sbyte*)((int)scan + 1);
                    }
                    found = scan;
                }
                candidate = found;
                if (candidate == null)
                {
                    break;
                }
                uint left = _Needle_size;
                byte* hayByte = (byte*)candidate;
                byte* needleByte = (byte*)_Needle;
                // left counts the bytes still to match, so reaching 1 on an equal byte means the
                // whole needle matched.
                while (*hayByte == *needleByte)
                {
                    if (left == 1)
                    {
                        return (uint)((int)candidate - (int)_Haystack);
                    }
                    left--;
                    hayByte++;
                    needleByte++;
                }
                // A mismatch restarts the first-byte scan one byte later.
                candidate = (sbyte*)((int)candidate + 1);
            }
            return uint.MaxValue;
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// Returns a pointer to the first of _Count bytes equal to *_Ch, or null when none match or
    /// _Count is 0.
    /// </summary>
    internal static unsafe sbyte* FindChar(sbyte* _First, uint _Count, sbyte* _Ch)
    {
        uint remaining = _Count;
        sbyte* scan = _First;
        sbyte* found = null;
        if (_Count != 0)
        {
            sbyte target = *_Ch;
            while (*scan != target)
            {
                if (remaining == 1)
                {
                    return null;
                }
                remaining--;
                scan = (sbyte*)((int)scan + 1);
            }
            found = scan;
        }
        return found;
    }

    internal static unsafe std.eb* cyj(std.eb* _This)
    {
        return _This;
    }

    /// <summary>
    /// Appends a zero-terminated _Ptr whose length is found by scanning to its terminator.
    /// </summary>
    internal static unsafe std.basic_string* StringAppend(std.basic_string* _This, sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = (sbyte*)((int)end + 1);
            }
            while (*end != 0);
        }
        return StringAppend(_This, _Ptr, (uint)((int)end - (int)_Ptr));
    }

    internal static unsafe uint GetEnvironmentVariable(sbyte* lpName, sbyte* lpBuffer, uint nSize)
    {
        return GetEnvironmentVariableA(lpName, lpBuffer, nSize);
    }

    /// <summary>
    /// Returns the address of the byte at _Off with no range test; StringCheckOffset performs that
    /// test separately.
    /// </summary>
    internal static unsafe sbyte* StringAt(std.basic_string* _This, uint _Off)
    {
        sbyte* text = (sbyte*)_This;
        if (16u <= *(uint*)((int)_This + 20))
        {
            text = *(sbyte**)_This;
        }
        return text + _Off;
    }

    internal static unsafe sbyte* strchr(sbyte* _String, int _Ch)
    {
        return strchrConst(_String, _Ch);
    }

    /// <summary>
    /// The span is in days, and the offset equals 0.5 / 86400. After the multiplication by 86400 it
    /// adds or subtracts half a unit, and the cast to long truncates toward zero, so the result
    /// rounds to the nearest second. For example, 0.25 days gives 21600.5, cast to 21600.
    /// </summary>
    internal static unsafe double DateSpanTotalSeconds(ATL.COleDateTimeSpan* _This)
    {
        double span = *(double*)_This;
        double rounding = span >= 0.0 ? 5.787037037037037E-06 : -5.787037037037037E-06;
        return (long)((span + rounding) * 86400.0);
    }

    /// <summary>
    /// Stores the date and sets the status word at +8 to 0, the word that DateSpanInit sets to 1
    /// for an out-of-range span.
    /// </summary>
    internal static unsafe ATL.COleDateTime* OleDateInit(ATL.COleDateTime* _This, double dtSrc)
    {
        *(double*)_This = dtSrc;
        *(int*)((int)_This + 8) = 0;
        return _This;
    }

    /// <summary>
    /// Dates above the threshold pass unchanged. Below it, the whole and fractional parts are
    /// recombined so the value grows steadily with time: -1.25 gives floor -2, then -2 - (-1.25) +
    /// -2 = -2.75, which LinearToOleDate maps back.
    /// </summary>
    internal static double OleDateToLinear(double dtSrc)
    {
        if (dtSrc > -5.787037037037037E-06)
        {
            return dtSrc;
        }
        double whole = System.Math.Floor(dtSrc);
        return whole - dtSrc + whole;
    }

    /// <summary>
    /// This is the inverse of OleDateToLinear: -2.75 -&gt; ceil -2 -&gt; -1.25.
    /// </summary>
    internal static double LinearToOleDate(double date)
    {
        if (date > -5.787037037037037E-06)
        {
            return date;
        }
        double whole = System.Math.Ceiling(date);
        return whole - (date - whole);
    }

    internal static unsafe double DateSpanValue(ATL.COleDateTimeSpan* _This)
    {
        return *(double*)_This;
    }

    internal static unsafe ATL.CTime* CTimeInit(ATL.CTime* _This, long time)
    {
        *(long*)_This = time;
        return _This;
    }

    internal static unsafe int OleDateSetSystemTime(ATL.COleDateTime* _This, _SYSTEMTIME* systimeSrc)
    {
        return SystemTimeToOleDate(systimeSrc, (double*)_This);
    }

    internal static unsafe double OleDateValue(ATL.COleDateTime* _This)
    {
        return *(double*)_This;
    }

    /// <summary>
    /// Sets status 1 at +8 for a span outside ±3615897. A span inside the range leaves the status
    /// as it was, so this never clears an earlier 1.
    /// </summary>
    internal static unsafe void DateSpanCheckRange(ATL.COleDateTimeSpan* _This)
    {
        double span = *(double*)_This;
        if (span < -3615897.0 || span > 3615897.0)
        {
            *(int*)((int)_This + 8) = 1;
        }
    }

    /// <summary>
    /// Stores the span, then sets the status at +8 to 0, or to 1 outside the same ±3615897 bound
    /// that DateSpanCheckRange uses.
    /// </summary>
    internal static unsafe ATL.COleDateTimeSpan* DateSpanInit(ATL.COleDateTimeSpan* _This, double dblSpanSrc)
    {
        *(double*)_This = dblSpanSrc;
        *(int*)((int)_This + 8) = 0;
        if (dblSpanSrc < -3615897.0 || dblSpanSrc > 3615897.0)
        {
            *(int*)((int)_This + 8) = 1;
        }
        return _This;
    }

    internal static unsafe sbyte* StringAtConst(std.basic_string* _This, uint _Off)
    {
        sbyte* text = (sbyte*)_This;
        if (16u <= *(uint*)((int)_This + 20))
        {
            text = *(sbyte**)_This;
        }
        return text + _Off;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringEmpty(std.basic_string* _This)
    {
        return *(int*)((int)_This + 16) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CStringEquals(ATL.CStringT* str1, sbyte* psz2)
    {
        return CStringCompare(str1, psz2) == 0;
    }

    /// <summary>
    /// Assigns a zero-terminated _Ptr whose length is found by scanning to its terminator.
    /// </summary>
    internal static unsafe std.basic_string* StringAssign(std.basic_string* _This, sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = (sbyte*)((int)end + 1);
            }
            while (*end != 0);
        }
        return StringAssign(_This, _Ptr, (uint)((int)end - (int)_Ptr));
    }

    internal static unsafe void czh(CObject* _This)
    {
    }

    internal static unsafe CObject* czi(CObject* _This)
    {
        return _This;
    }

    /// <summary>
    /// DDX_Control binds control 2005 to the CWnd member at +176. DDX_Text moves the text of
    /// control 2013 into or out of the CStringT at +472, depending on the direction pDX carries.
    /// </summary>
    internal static unsafe void NetFileDlgDataExchange(CGetNetFileDlg* _This, CDataExchange* pDX)
    {
        DDX_Control(pDX, 2005, (CWnd*)((int)_This + 176));
        DDX_Text(pDX, 2013, (ATL.CStringT*)((int)_This + 472));
    }

    internal static unsafe AFX_MSGMAP* NetFileDlgMessageMap(CGetNetFileDlg* _This)
    {
        return NetFileDlgThisMessageMap();
    }

    /// <summary>
    /// Routes by wParam to the handler whose id is stored at +328, +332 or +336. lParam carries the
    /// hi/lw pair packed by NetFileSendNotice. A zero or unknown id returns 0.
    /// </summary>
    internal static unsafe int NetFileDlgOnNotice(CGetNetFileDlg* _This, uint w, int l)
    {
        int result = 0;
        if (w != 0)
        {
            ushort n = (ushort)((uint)l >> 16);
            ushort low = (ushort)l;
            if ((int)w == *(int*)((int)_This + 328))
            {
                result = NetFileDlgOnFirstDownload(_This, n, low);
            }
            else if ((int)w == *(int*)((int)_This + 332))
            {
                result = NetFileDlgOnSecondDownload(_This, n, low);
            }
            else if ((int)w == *(int*)((int)_This + 336))
            {
                result = NetFileDlgOnThirdDownload(_This, n, low);
            }
        }
        return result;
    }

    internal static unsafe void daj(CGetNetFileDlg* _This)
    {
        NetFileDlgUpdateCombos(_This);
    }

    /// <summary>
    /// Writes s into dialog item 2012, the line that NetFileOutcome fills.
    /// </summary>
    internal static unsafe void NetFileDlgSetStatus(CGetNetFileDlg* _This, sbyte* s)
    {
        SetDlgItemText((CWnd*)_This, 2012, s);
    }

    internal static unsafe void NetFileDlgResetCombos(CGetNetFileDlg* _This)
    {
        // The vector at +304 holds 4-byte CComboBox pointers, so its size is (last - first) >> 2,
        // read again after each reset.
        std.ll* combos = (std.ll*)((int)_This + 304);
        if (0u < (uint)(*(int*)((int)combos + 4) - *(int*)combos >> 2))
        {
            // An empty vector resets nothing.
            uint index = 0u;
            do
            {
                NetFileDlgResetCombo(_This, (int)index);
                index = index + 1;
            }
            while (index < (uint)(*(int*)((int)combos + 4) - *(int*)combos >> 2));
        }
    }

    /// <summary>
    /// This is an unchecked index; _Pos must be below StaticVectorSize.
    /// </summary>
    internal static unsafe CStatic** StaticVectorAt(std.lk* _This, uint _Pos)
    {
        return (CStatic**)((int)(_Pos * 4u) + *(int*)_This);
    }

    internal static unsafe uint StaticVectorSize(std.lk* _This)
    {
        // Entries are 4-byte pointers, so the byte distance from first (+0) to last (+4) is
        // shifted right by 2.
        return (uint)(*(int*)((int)_This + 4) - *(int*)_This >> 2);
    }

    internal static unsafe void StaticVectorPushBack(std.lk* _This, CStatic** _Val)
    {
        StaticVectorEmplaceBack(_This, _Val);
    }

    internal static unsafe void StaticVectorFree(std.lk* _This)
    {
        StaticVectorTidy(_This);
    }

    /// <summary>
    /// Zeroes first, last and end, giving an empty vector with no storage.
    /// </summary>
    internal static unsafe std.lk* StaticVectorInit(std.lk* _This)
    {
        *(int*)_This = 0;
        *(int*)((int)_This + 4) = 0;
        *(int*)((int)_This + 8) = 0;
        return _This;
    }

    internal static unsafe CComboBox** ComboVectorAt(std.ll* _This, uint _Pos)
    {
        return (CComboBox**)((int)(_Pos * 4u) + *(int*)_This);
    }

    internal static unsafe uint ComboVectorSize(std.ll* _This)
    {
        return (uint)(*(int*)((int)_This + 4) - *(int*)_This >> 2);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ComboVectorEmpty(std.ll* _This)
    {
        // Empty when first equals last, whatever the capacity.
        return *(int*)_This == *(int*)((int)_This + 4);
    }

    internal static unsafe void ComboVectorPushBack(std.ll* _This, CComboBox** _Val)
    {
        ComboVectorEmplaceBack(_This, _Val);
    }

    internal static unsafe void ComboVectorFree(std.ll* _This)
    {
        ComboVectorTidy(_This);
    }

    internal static unsafe std.ll* ComboVectorInit(std.ll* _This)
    {
        *(int*)_This = 0;
        *(int*)((int)_This + 4) = 0;
        *(int*)((int)_This + 8) = 0;
        return _This;
    }

    internal static unsafe std.basic_string* StringVectorAt(std.hp* _This, uint _Pos)
    {
        // Unchecked index: each string is 24 bytes, so index 2 lies 48 bytes past first.
        return (std.basic_string*)((int)(_Pos * 24u) + *(int*)_This);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringVectorEmpty(std.hp* _This)
    {
        return *(int*)_This == *(int*)((int)_This + 4);
    }

    internal static unsafe void StringVectorPushBack(std.hp* _This, std.basic_string* _Val)
    {
        StringVectorEmplaceBack(_This, _Val);
    }

    /// <summary>
    /// Builds in place when space remains between last (+4) and end (+8), then advances last by 24.
    /// A full vector goes through StringVectorEmplaceRealloc.
    /// </summary>
    internal static unsafe void StringVectorEmplaceBack(std.hp* _This, std.basic_string* _Val)
    {
        uint last = *(uint*)((int)_This + 4);
        if (*(int*)((int)_This + 8) != (int)last)
        {
            StringInit((std.basic_string*)last, _Val);
            *(int*)((int)_This + 4) = *(int*)((int)_This + 4) + 24;
        }
        else
        {
            StringVectorEmplaceRealloc(_This, (std.basic_string*)last, _Val);
        }
    }

    /// <summary>
    /// Builds at last with no capacity test, so last must differ from end (+8) beforehand, the test
    /// that StringVectorEmplaceBack makes.
    /// </summary>
    internal static unsafe void StringVectorEmplaceInPlace(std.hp* _This, std.basic_string* _Val)
    {
        StringInit((std.basic_string*)(*(int*)((int)_This + 4)), _Val);
        *(int*)((int)_This + 4) = *(int*)((int)_This + 4) + 24;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CStringNotEquals(ATL.CStringT* str1, sbyte* psz2)
    {
        return CStringCompare(str1, psz2) != 0;
    }

    internal static unsafe CStatic*** StaticVectorLast(std.lm* _This)
    {
        return (CStatic***)((int)_This + 4);
    }

    internal static unsafe CStatic*** StaticVectorLastConst(std.lm* _This)
    {
        return (CStatic***)((int)_This + 4);
    }

    internal static unsafe CStatic*** StaticVectorFirst(std.lm* _This)
    {
        return (CStatic***)_This;
    }

    internal static unsafe CStatic*** StaticVectorFirstConst(std.lm* _This)
    {
        return (CStatic***)_This;
    }

    internal static unsafe std.ln* dbj(std.lm* _This)
    {
        return (std.ln*)_This;
    }

    internal static unsafe std.lm* StaticVectorValInit(std.lm* _This)
    {
        *(int*)_This = 0;
        *(int*)((int)_This + 4) = 0;
        *(int*)((int)_This + 8) = 0;
        return _This;
    }

    internal static unsafe void StaticVectorDestroyRange(std.lk* _This, CStatic** _First, CStatic** _Last)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StaticVectorHasUnusedCapacity(std.lk* _This)
    {
        // True while end (+8) differs from last (+4), that is, while another pointer fits without
        // reallocating.
        return *(int*)((int)_This + 8) != *(int*)((int)_This + 4);
    }

    internal static unsafe CComboBox*** ComboVectorLast(std.lo* _This)
    {
        return (CComboBox***)((int)_This + 4);
    }

    internal static unsafe CComboBox*** ComboVectorLastConst(std.lo* _This)
    {
        return (CComboBox***)((int)_This + 4);
    }

    internal static unsafe CComboBox*** ComboVectorFirst(std.lo* _This)
    {
        return (CComboBox***)_This;
    }

    internal static unsafe CComboBox*** ComboVectorFirstConst(std.lo* _This)
    {
        return (CComboBox***)_This;
    }

    internal static unsafe std.lq* dbq(std.lo* _This)
    {
        return (std.lq*)_This;
    }

    internal static unsafe std.lo* ComboVectorValInit(std.lo* _This)
    {
        *(int*)_This = 0;
        *(int*)((int)_This + 4) = 0;
        *(int*)((int)_This + 8) = 0;
        return _This;
    }

    /// <summary>
    /// Open response streams waiting for NetFileCopyToLocal, keyed by CGetNetFile address. Each
    /// access locks the dictionary, as the worker threads of several downloads can reach it.
    /// </summary>
    static readonly Dictionary<int, Stream> netFileSources = new Dictionary<int, Stream>();

    /// <summary>
    /// Set by NetFileDlgThisMessageMap on its first call and returned on later calls.
    /// </summary>
    static AFX_MSGMAP* getNetFileDlgMessageMap;

    /// <summary>
    /// +68 holds the id sent as wParam. A zero id keeps NetFileSendNotice and NetFilePostNotice
    /// from sending anything.
    /// </summary>
    internal static unsafe uint NetFileMessageId(CGetNetFile* _This)
    {
        return *(uint*)((int)_This + 68);
    }

    /// <summary>
    /// Starts ProcDownloadNetFile on a new thread: the state at +116 becomes 1 (running) and the
    /// thread's id is kept at +112.
    /// </summary>
    internal static unsafe void StartDownloadNetFile(CGetNetFile* _This)
    {
        // The address is captured as an int so the lambda can carry it to the worker, which casts
        // it back.
        int download = (int)_This;
        Thread thread = new Thread(() => ProcDownloadNetFile((void*)download));
        // A background thread does not keep the process alive when the application exits.
        thread.IsBackground = true;
        *(int*)((int)_This + 116) = 1;
        *(int*)((int)_This + 112) = thread.ManagedThreadId;
        // State and thread id are written before Start, so NetFileStop sees the run as active from
        // the moment this returns.
        thread.Start();
    }

    /// <summary>
    /// Opens the source URL (the string at +4) with .NET's web client; status 1 when it cannot. A
    /// source left open by a stopped run is closed first.
    /// </summary>
    internal static unsafe void NetFileOpenSource(CGetNetFile* _This)
    {
        lock (netFileSources)
        {
            // A stream left behind by a run stopped after opening but before copying is disposed
            // here.
            if (netFileSources.TryGetValue((int)_This, out Stream stale))
            {
                stale.Dispose();
                netFileSources.Remove((int)_This);
            }
        }
        try
        {
            // WebClient.OpenRead throws on a bad URL or a failed request. Any exception becomes
            // status 1 and no stream is stored, so NetFileCopyToLocal returns at once.
            Stream source = new WebClient().OpenRead(Marshal.PtrToStringAnsi((IntPtr)StringText((std.basic_string*)((int)_This + 4))));
            lock (netFileSources)
            {
                netFileSources[(int)_This] = source;
            }
        }
        catch (Exception)
        {
            *(int*)((int)_This + 140) = 1;
        }
    }

    /// <summary>
    /// Copies the opened source to the local path at +76; status 2 when that fails.
    /// </summary>
    internal static unsafe void NetFileCopyToLocal(CGetNetFile* _This)
    {
        Stream source;
        lock (netFileSources)
        {
            // No stream means the open failed, and the status set by NetFileOpenSource stays.
            if (!netFileSources.TryGetValue((int)_This, out source))
            {
                return;
            }
            // Removing the entry under the lock hands the stream to this method, which disposes it
            // through using.
            netFileSources.Remove((int)_This);
        }
        using (source)
        {
            try
            {
                // File.Create replaces any file at the path. A failure while creating or copying
                // gives status 2, and a partial file is left for NetFileDeleteFailedCopy.
                using (FileStream file = File.Create(Marshal.PtrToStringAnsi((IntPtr)StringText((std.basic_string*)((int)_This + 76)))))
                {
                    source.CopyTo(file);
                }
            }
            catch (Exception)
            {
                *(int*)((int)_This + 140) = 2;
            }
        }
    }

    /// <summary>
    /// Checks the copy: status 3 when its start holds an HTML page in place of the file.
    /// </summary>
    internal static unsafe void NetFileCheckCopy(CGetNetFile* _This)
    {
        // An earlier failure skips the check and keeps its status.
        if (*(int*)((int)_This + 140) != 0)
        {
            return;
        }
        // Only the first 4096 bytes are read, so a tag further in is not seen.
        byte[] head = new byte[4096];
        int length;
        using (FileStream file = File.OpenRead(Marshal.PtrToStringAnsi((IntPtr)StringText((std.basic_string*)((int)_This + 76)))))
        {
            length = file.Read(head, 0, head.Length);
        }
        sbyte* text = (sbyte*)@new((uint)length + 1u);
        Marshal.Copy(head, 0, (IntPtr)text, length);
        sbyte* tag = ArenaText("<html");
        // ContainsTag compares case-insensitively at each '<', so "<HTML" also yields status 3.
        if (ContainsTag(_This, text, (uint)length, tag))
        {
            *(int*)((int)_This + 140) = 3;
        }
        delete(tag, 6uL);
        delete(text, (uint)length + 1u);
    }

    /// <summary>
    /// Ends the run: the state at +116 returns to 0 and, when notify is set, the status is posted
    /// to the window in the low word.
    /// </summary>
    internal static unsafe void NetFileEnd(CGetNetFile* _This, [MarshalAs(UnmanagedType.U1)] bool notify)
    {
        *(int*)((int)_This + 116) = 0;
        // The status goes in the low word with hi 0. Status 3 posts lParam 0x00000003, which
        // NetFileDlgOnNotice splits back into n 0 and low 3.
        if (notify)
        {
            NetFilePostNotice(_This, 0, (ushort)*(int*)((int)_This + 140));
        }
    }

    /// <summary>
    /// Allocates an 8-byte map on the first call and returns that same pointer afterwards.
    /// </summary>
    internal static unsafe AFX_MSGMAP* NetFileDlgThisMessageMap()
    {
        if (getNetFileDlgMessageMap == null)
        {
            getNetFileDlgMessageMap = (AFX_MSGMAP*)@new(8u);
        }
        return getNetFileDlgMessageMap;
    }

    /// <summary>
    /// Each of the three handlers passes only the low word, the status, on to NetFileOutcome.
    /// </summary>
    internal static unsafe int NetFileDlgOnFirstDownload(CGetNetFileDlg* _This, ushort hi, ushort lw)
    {
        return NetFileOutcome(_This, lw);
    }

    internal static unsafe int NetFileDlgOnSecondDownload(CGetNetFileDlg* _This, ushort hi, ushort lw)
    {
        return NetFileOutcome(_This, lw);
    }

    internal static unsafe int NetFileDlgOnThirdDownload(CGetNetFileDlg* _This, ushort hi, ushort lw)
    {
        return NetFileOutcome(_This, lw);
    }

    /// <summary>
    /// Writes a download's outcome, by its status, to the status line and answers 1.
    /// </summary>
    static unsafe int NetFileOutcome(CGetNetFileDlg* _This, ushort status)
    {
        // Statuses 0 to 4 match those set by the download stages and NetFileStop; any other value
        // shows the generic text.
        string outcome = status switch
        {
            0 => "Download complete.",
            1 => "The file could not be opened.",
            2 => "The file could not be saved.",
            3 => "A web page came in place of the file.",
            4 => "Download stopped.",
            _ => "Download failed.",
        };
        sbyte* text = ArenaText(outcome);
        NetFileDlgSetStatus(_This, text);
        delete(text, 0uL);
        // The 1 returns through NetFileDlgOnNotice as the message result, which NetFileSendNotice
        // passes back; a posted notice discards it.
        return 1;
    }

    /// <summary>
    /// Does nothing beyond resetting every combo through NetFileDlgResetCombos.
    /// </summary>
    internal static unsafe void NetFileDlgUpdateCombos(CGetNetFileDlg* _This)
    {
        NetFileDlgResetCombos(_This);
    }

    /// <summary>
    /// Selects the first entry of combo box index.
    /// </summary>
    internal static unsafe void NetFileDlgResetCombo(CGetNetFileDlg* _This, int index)
    {
        // ComboVectorAt is unchecked, so index must stay below ComboVectorSize, as the loop in
        // NetFileDlgResetCombos ensures.
        SetCurSel((CComboBox*)*(int*)ComboVectorAt((std.ll*)((int)_This + 304), (uint)index), 0);
    }
}
