using System.Runtime.InteropServices;
using Xunit;

// Windows Forms under Mono, the shared message queue and the checks that a block was freed (by
// deleting it again) all need the tests to run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds native objects in the arena for the tests, through the library's own string code.
/// </summary>
static unsafe class Native
{
    /// <summary>
    /// A zeroed block of size bytes from the arena.
    /// </summary>
    public static T* Block<T>(uint size) where T : unmanaged => (T*)Module1.@new(size);

    /// <summary>
    /// A std string in the arena holding value.
    /// </summary>
    public static std.basic_string* Str(string value)
    {
        std.basic_string* s = Block<std.basic_string>(24u);
        Module1.StringAssign(s, Module1.ArenaText(value));
        return s;
    }

    public static string Text(std.basic_string* s) => Marshal.PtrToStringAnsi((System.IntPtr)Module1.StringText(s));

    public static string Text(sbyte* s) => Marshal.PtrToStringAnsi((System.IntPtr)s);
}
