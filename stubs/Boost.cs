// Stand-in for boost::function: the 40-byte block keeps a native function pointer at +0, which the
// host puts there with BindFunction; bat calls it and anz clears the block.
using System;

namespace boost
{
    internal struct ah { }
    internal struct bj { }
}

internal unsafe partial class Module1
{
    internal static void BindFunction(boost.ah* _This, IntPtr function)
    {
        *(IntPtr*)_This = function;
    }

    internal static void bat(boost.bj* _This)
    {
        ((delegate* unmanaged[Cdecl]<void>)*(IntPtr*)_This)();
    }

    internal static void anz(boost.bj* _This)
    {
        for (int offset = 0; offset < 40; offset += 4)
        {
            *(int*)((int)_This + offset) = 0;
        }
    }
}
