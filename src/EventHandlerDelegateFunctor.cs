/*
 * Wraps a native callback in a managed EventHandler: the constructor copies the caller's callback
 * into a block it owns, GetDelegate hands out a delegate that invokes that copy, and Dispose or
 * the finalizer clears and frees it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class EventHandlerDelegateFunctor : IDisposable
{
    unsafe boost.function* handler;

    /// <summary>
    /// Copies the given callback into a new 40-byte block that this object owns.
    /// </summary>
    public unsafe EventHandlerDelegateFunctor(boost.function* func)
    {
        handler = (boost.function*)Module1.@new(40u);
        Buffer.MemoryCopy(func, handler, 40, 40);
    }

    ~EventHandlerDelegateFunctor()
    {
        Dispose(false);
    }

    void DisposeManaged()
    {
        FreeHandler();
    }

    public EventHandler GetDelegate()
    {
        return Handler;
    }

    unsafe void FreeHandler()
    {
        boost.function* sh = handler;
        if (sh != null)
        {
            Module1.FunctionClear((boost.function0*)sh);
            Module1.delete((void*)sh, 40ul);
            // Nulling the pointer makes a later Dispose or finalizer skip the free, so the block
            // is released only once.
            handler = null;
        }
    }

    unsafe void Handler(object sender, EventArgs e)
    {
        Module1.FunctionCall((boost.function0*)handler);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches end in FreeHandler.
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            FreeHandler();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // The block is already freed, so the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }
}
