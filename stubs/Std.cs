// Stand-in for the C++ standard library, with its 32-bit layouts: the string (std.basic_string),
// the vectors (+0 first, +4 last, +8 end), the heap's median of three and a map's empty state,
// written from what the code calls. Every other name here is a declaration only.
using System;
using System.Runtime.InteropServices;

namespace std
{
    internal struct basic_string { }
    internal struct ed { }
    internal struct eb { }
    internal struct bf { }
    internal struct bt { }
    internal struct ge { }
    internal struct gf { }
    internal struct gk { }
    internal struct gq { }
    internal struct gr { }
    internal struct gs { }
    internal struct gu { }
    internal struct gx { }
    internal struct gy { }
    internal struct ha { }
    internal struct hb { }
    internal struct hd { }
    internal struct he { }
    internal struct hg { }
    internal struct hh { }
    internal struct hj { }
    internal struct hk { }
    internal struct hl { }
    internal struct hn { }
    internal struct hp { }
    internal struct hs { }
    internal struct less { }
    internal struct jo { }
    internal struct jp { }
    internal struct jr { }
    internal struct js { }
    internal struct jt { }
    internal struct lk { }
    internal struct ll { }
    internal struct lm { }
    internal struct ln { }
    internal struct lo { }
    internal struct lq { }
    internal struct sl { }
    internal struct ty { }
    internal struct _Exact_args_t { }
    internal struct _General_ptr_iterator_tag { }
    internal struct _Unused_parameter { }
    internal struct piecewise_construct_t { }
    internal struct random_access_iterator_tag { }

    internal class out_of_range : Exception
    {
        internal out_of_range(string message) : base(message) { }
    }
}

internal unsafe partial class Module1
{
    internal static unsafe sbyte* StringText(std.basic_string* _This)
    {
        return 16u <= *(uint*)((int)_This + 20) ? *(sbyte**)_This : (sbyte*)_This;
    }

    /// <summary>
    /// Keeps the first _Keep chars and writes _Count chars from _Ptr after them, moving the text to
    /// a larger arena block when it no longer fits. The old block is freed only after the copy, so
    /// _Ptr may point into the string itself.
    /// </summary>
    static unsafe std.basic_string* StringPut(std.basic_string* _This, uint _Keep, sbyte* _Ptr, uint _Count)
    {
        uint size = _Keep + _Count;
        uint capacity = *(uint*)((int)_This + 20);
        bool onHeap = 16u <= capacity;
        sbyte* old = StringText(_This);
        sbyte* text = old;
        uint grown = onHeap ? capacity : 15u;
        if (size > grown)
        {
            grown = Math.Max(size, grown * 2u);
            text = (sbyte*)@new(grown + 1u);
            Buffer.MemoryCopy(old, text, grown, _Keep);
        }
        Buffer.MemoryCopy(_Ptr, text + _Keep, _Count, _Count);
        text[size] = 0;
        if (text != old)
        {
            if (onHeap)
            {
                delete(old, capacity + 1u);
            }
            *(sbyte**)_This = text;
        }
        *(uint*)((int)_This + 16) = size;
        *(uint*)((int)_This + 20) = grown;
        return _This;
    }

    /// <summary>
    /// The string's destructor: frees heap text and leaves an empty inline string.
    /// </summary>
    internal static unsafe void StringFree(std.basic_string* _This)
    {
        uint capacity = *(uint*)((int)_This + 20);
        if (16u <= capacity)
        {
            delete(*(sbyte**)_This, capacity + 1u);
        }
        *(sbyte*)_This = 0;
        *(uint*)((int)_This + 16) = 0u;
        *(uint*)((int)_This + 20) = 15u;
    }

    internal static unsafe void StringInit(std.basic_string* _This, std.basic_string* _Right)
    {
        *(sbyte*)_This = 0;
        *(uint*)((int)_This + 16) = 0u;
        *(uint*)((int)_This + 20) = 15u;
        StringAssign(_This, _Right);
    }

    internal static unsafe std.basic_string* StringAssign(std.basic_string* _This, std.basic_string* _Right)
    {
        return StringAssign(_This, StringText(_Right), *(uint*)((int)_Right + 16));
    }

    internal static unsafe std.basic_string* StringAssign(std.basic_string* _This, sbyte* _Ptr, uint _Count)
    {
        return StringPut(_This, 0u, _Ptr, _Count);
    }

    internal static unsafe std.basic_string* StringAppend(std.basic_string* _This, sbyte* _Ptr, uint _Count)
    {
        return StringPut(_This, *(uint*)((int)_This + 16), _Ptr, _Count);
    }

    internal static unsafe void StringPushBack(std.basic_string* _This, sbyte _Ch)
    {
        StringPut(_This, *(uint*)((int)_This + 16), &_Ch, 1u);
    }

    /// <summary>
    /// Compares unsigned bytes over the shorter length; on a tie the shorter string orders first.
    /// </summary>
    internal static unsafe int StringCompare(std.basic_string* _Left, std.basic_string* _Right)
    {
        uint leftSize = *(uint*)((int)_Left + 16);
        uint rightSize = *(uint*)((int)_Right + 16);
        byte* left = (byte*)StringText(_Left);
        byte* right = (byte*)StringText(_Right);
        for (uint i = 0u; i < Math.Min(leftSize, rightSize); i++)
        {
            if (left[i] != right[i])
            {
                return left[i] - right[i];
            }
        }
        return leftSize.CompareTo(rightSize);
    }

    internal static void ThrowOutOfRange()
    {
        throw new std.out_of_range("invalid string position");
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringEquals(std.basic_string* _Left, std.basic_string* _Right)
    {
        return StringCompare(_Left, _Right) == 0;
    }

    /// <summary>
    /// Opens a gap of _Size bytes at byte offset _At of a vector, moving the items to a block twice
    /// as large from the arena when it is full; the last pointer already counts the gap.
    /// </summary>
    static unsafe byte* VectorOpen(void* _This, int _At, uint _Size)
    {
        int* words = (int*)_This;
        if (words[1] == words[2])
        {
            uint used = (uint)(words[1] - words[0]);
            uint grown = Math.Max(used * 2u, _Size * 4u);
            byte* block = (byte*)@new(grown);
            Buffer.MemoryCopy((void*)words[0], block, grown, used);
            delete((void*)words[0], used);
            words[0] = (int)block;
            words[1] = (int)block + (int)used;
            words[2] = (int)block + (int)grown;
        }
        byte* gap = (byte*)(words[0] + _At);
        Buffer.MemoryCopy(gap, gap + _Size, words[1] - (int)gap, words[1] - (int)gap);
        words[1] += (int)_Size;
        return gap;
    }

    internal static unsafe void VectorFree(void* _This)
    {
        int* words = (int*)_This;
        delete((void*)words[0], (ulong)(words[2] - words[0]));
        words[0] = 0;
        words[1] = 0;
        words[2] = 0;
    }

    static unsafe void VectorCopy(void* _This, void* _Right)
    {
        if (_This != _Right)
        {
            int* right = (int*)_Right;
            VectorFree(_This);
            VectorOpen(_This, 0, (uint)(right[1] - right[0]));
            Buffer.MemoryCopy((void*)right[0], (void*)*(int*)_This, right[1] - right[0], right[1] - right[0]);
        }
    }

    static unsafe void VectorMove(void* _This, void* _Right)
    {
        if (_This != _Right)
        {
            VectorFree(_This);
            Buffer.MemoryCopy(_Right, _This, 12, 12);
            *(int*)_Right = 0;
            *(int*)((int)_Right + 4) = 0;
            *(int*)((int)_Right + 8) = 0;
        }
    }

    internal static unsafe void StaticVectorEmplaceBack(std.lk* _This, CStatic** _Val)
    {
        *(int*)VectorOpen(_This, *(int*)((int)_This + 4) - *(int*)_This, 4u) = *(int*)_Val;
    }

    internal static unsafe void ComboVectorEmplaceBack(std.ll* _This, CComboBox** _Val)
    {
        StaticVectorEmplaceBack((std.lk*)_This, (CStatic**)_Val);
    }

    internal static unsafe void StaticVectorTidy(std.lk* _This)
    {
        VectorFree(_This);
    }

    internal static unsafe void ComboVectorTidy(std.ll* _This)
    {
        VectorFree(_This);
    }

    internal static unsafe void StringVectorEmplaceRealloc(std.hp* _This, std.basic_string* _Where, std.basic_string* _Val)
    {
        StringInit((std.basic_string*)VectorOpen(_This, (int)_Where - *(int*)_This, 24u), _Val);
    }

    internal static unsafe void ColorVectorFree(std.ty* _This)
    {
        VectorFree(_This);
    }

    internal static unsafe void ColorVectorAssign(std.ty* _This, std.ty* _Right)
    {
        VectorCopy(_This, _Right);
    }

    internal static unsafe void ColorVectorCopy(std.ty* _This, std.ty* _Right)
    {
        VectorCopy(_This, _Right);
    }

    internal static unsafe void ColorVectorMoveAssign(std.ty* _This, std.ty* _Right)
    {
        VectorMove(_This, _Right);
    }

    internal static unsafe void ColorVectorMove(std.ty* _This, std.ty* _Right)
    {
        VectorMove(_This, _Right);
    }

    internal static unsafe void IntVectorFree(std.lk* _This)
    {
        VectorFree(_This);
    }

    internal static unsafe void IntVectorAssign(std.lk* _This, std.lk* _Right)
    {
        VectorCopy(_This, _Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IntVectorEquals(std.lk* _Left, std.lk* _Right)
    {
        int size = *(int*)((int)_Left + 4) - *(int*)_Left;
        if (size != *(int*)((int)_Right + 4) - *(int*)_Right)
        {
            return false;
        }
        for (int i = 0; i < size; i += 4)
        {
            if (*(int*)(*(int*)_Left + i) != *(int*)(*(int*)_Right + i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Pushes a copy of a 56-byte csIsotope: 32 plain bytes, then its own copy of the string at
    /// +32.
    /// </summary>
    internal static unsafe void IsotopeVectorPushBack(std.ll* _This, cs.csIsotope* _Val)
    {
        byte* item = VectorOpen(_This, *(int*)((int)_This + 4) - *(int*)_This, 56u);
        Buffer.MemoryCopy(_Val, item, 32, 32);
        StringInit((std.basic_string*)(item + 32), (std.basic_string*)((int)_Val + 32));
    }

    /// <summary>
    /// Median of three: orders the three strings by StringLess, exchanging their 24 bytes.
    /// </summary>
    internal static unsafe void MedianOfThree(std.basic_string* _First, std.basic_string* _Mid, std.basic_string* _Last, std.less _Pred)
    {
        if (StringLess(&_Pred, _Mid, _First))
        {
            StringSwap(_Mid, _First);
        }
        if (StringLess(&_Pred, _Last, _Mid))
        {
            StringSwap(_Last, _Mid);
            if (StringLess(&_Pred, _Mid, _First))
            {
                StringSwap(_Mid, _First);
            }
        }
    }

    static unsafe void StringSwap(std.basic_string* _Left, std.basic_string* _Right)
    {
        byte* swap = stackalloc byte[24];
        Buffer.MemoryCopy(_Left, swap, 24, 24);
        Buffer.MemoryCopy(_Right, _Left, 24, 24);
        Buffer.MemoryCopy(swap, _Right, 24, 24);
    }

    internal static unsafe void StringListTreeInit(std.hj* _This)
    {
        MapInit(_This, 32u);
    }

    internal static unsafe void MenuTreeInit(std.hk* _This)
    {
        MapInit(_This, 48u);
    }

    /// <summary>
    /// A map's empty state: a head node whose left, parent and right words point at itself, black
    /// (+12 = 1) and nil (+13 = 1); the map holds the head at +0 and size 0 at +4.
    /// </summary>
    static unsafe void MapInit(void* _This, uint _NodeSize)
    {
        int head = (int)@new(_NodeSize);
        *(int*)head = head;
        *(int*)(head + 4) = head;
        *(int*)(head + 8) = head;
        *(byte*)(head + 12) = 1;
        *(byte*)(head + 13) = 1;
        *(int*)_This = head;
        *(int*)((int)_This + 4) = 0;
    }
}
