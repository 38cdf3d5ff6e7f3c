// Stand-in for boost::function: the 40-byte block keeps a native function pointer at +0, which the
// host puts there with BindFunction; FunctionCall calls it and FunctionClear clears the block.
using System;

namespace boost
{
    internal struct function { }
    internal struct function0 { }
}

internal unsafe partial class Module1
{
    internal static void BindFunction(boost.function* _This, IntPtr function)
    {
        *(IntPtr*)_This = function;
    }

    internal static void FunctionCall(boost.function0* _This)
    {
        ((delegate* unmanaged[Cdecl]<void>)*(IntPtr*)_This)();
    }

    internal static void FunctionClear(boost.function0* _This)
    {
        for (int offset = 0; offset < 40; offset += 4)
        {
            *(int*)((int)_This + offset) = 0;
        }
    }
}
