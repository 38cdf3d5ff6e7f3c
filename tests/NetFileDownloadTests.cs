/*
 * Tests the library's native-style routines in Module1 against arena memory. They cover std string
 * sorting helpers, string and vector operations, and registry, environment and OLE date calls.
 * They also cover a download object that fetches a URL to a local file and posts one notice to a
 * window, and the dialog that handles those notices. Helpers lays out arrays of 24-byte strings
 * and writes fields into raw blocks at fixed offsets, which the tests read back the same way.
 * Notices posted by a download reach their handlers only while a test is pumping through Pump or
 * DispatchMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

static unsafe class Helpers
{
    // An arena array of 24-byte std strings.
    public static std.basic_string* Strings(params string[] values)
    {
        // One block holds all the strings back to back. Element i is reached by adding i * 24 to
        // first, the same stride Texts and the sorting tests use.
        std.basic_string* first = Native.Block<std.basic_string>((uint)values.Length * 24u);
        for (int i = 0; i < values.Length; i++)
        {
            Module1.StringAssign(first + i * 24, Module1.ArenaText(values[i]));
        }
        return first;
    }

    /// <summary>
    /// Reads strings back at the same 24 stride, so count must not exceed the number of strings the
    /// array was built with.
    /// </summary>
    public static string[] Texts(std.basic_string* first, int count) =>
        Enumerable.Range(0, count).Select(i => Native.Text(first + i * 24)).ToArray();

    // Delivers posted messages until done() holds or five seconds pass.
    public static void Pump(Func<bool> done)
    {
        DateTime deadline = DateTime.UtcNow.AddSeconds(5);
        // The deadline keeps a test from hanging when no message arrives; the assertions that
        // follow then report the failure.
        while (!done() && DateTime.UtcNow < deadline)
        {
            Module1.DispatchMessage(100);
        }
    }

    public static CGetNetFile* Download(int id, int window)
    {
        // Only the id at offset 68 and the window at offset 72 are set; the rest of the 160-byte
        // block stays as the arena zeroed it.
        CGetNetFile* p = Native.Block<CGetNetFile>(160);
        *(int*)((int)p + 68) = id;
        *(int*)((int)p + 72) = window;
        return p;
    }
}

public unsafe class SortingTests
{
    [Fact]
    public void Pivot_MedianOfThree_AndOfNineAbove40()
    {
        // GuessMedian orders the first, middle and last elements in place, so pear, apple, fig
        // become apple, fig, pear.
        std.basic_string* three = Helpers.Strings("pear", "apple", "fig");
        Module1.GuessMedian(three, three + 24, three + 48, default);
        Assert.Equal(new[] { "apple", "fig", "pear" }, Helpers.Texts(three, 3));

        // Every 6th of 49: medians of (a b c) (x y z) (g h i) are b, y, h, and theirs is h.
        string[] values = Enumerable.Repeat("m", 49).ToArray();
        for (int i = 0; i < 9; i++)
        {
            values[i * 6] = "abcxyzghi"[i].ToString();
        }
        std.basic_string* many = Helpers.Strings(values);
        // The middle of 49 elements is index 24. A plain median of three would choose among a, y
        // and i and give i, so the expected h shows the nine-point sample was taken.
        Module1.GuessMedian(many, many + 24 * 24, many + 48 * 24, default);
        Assert.Equal("h", Native.Text(many + 24 * 24));
    }

    [Fact]
    public void HeapSort_GivesAscendingOrder()
    {
        // Ten values, including one past fifteen characters, so both short and long strings are
        // moved by the heap steps.
        string[] values = { "banana", "kiwi", "apple pie", "grape", "cherry", "pear", "a string longer than fifteen", "fig", "date", "apple" };
        int n = values.Length;
        std.basic_string* first = Helpers.Strings(values);
        // Builds the heap from the last parent up, then pops each top to the end of the shrinking
        // heap.
        for (int hole = n / 2 - 1; hole >= 0; hole--)
        {
            // The value at the hole is passed as a fresh copy, since PopHeapHole writes over that
            // slot while sifting it down.
            Module1.PopHeapHole(first, hole, n, Native.Str(Native.Text(first + hole * 24)), default);
        }
        for (int last = n - 1; last >= 1; last--)
        {
            std.basic_string* end = first + last * 24;
            // Each pass moves the top to end and sifts a copy of the old end value into the heap,
            // which now stops before end.
            Module1.PopHeap(first, end, end, Native.Str(Native.Text(end)), default);
        }
        // Expected order is ordinal, so "a string ..." sorts before "apple" because a space comes
        // before 'p'.
        Assert.Equal(values.OrderBy(v => v, StringComparer.Ordinal), Helpers.Texts(first, n));
    }

    [Fact]
    public void CopyBackward_HandlesOverlap()
    {
        std.basic_string* first = Helpers.Strings("a", "b", "c", "d", "e");
        // Copying a, b, c to end at element 4 lands them in elements 1 to 3, and the result is the
        // new start, element 1. Going back to front keeps b and c from being overwritten before
        // they are read; a forward copy would give a a a a e.
        Assert.True(Module1.CopyBackward(first, first + 3 * 24, first + 4 * 24) == first + 24);
        Assert.Equal(new[] { "a", "a", "b", "c", "e" }, Helpers.Texts(first, 5));
    }
}

public unsafe class StringTests
{
    [Fact]
    public void Append_StringCharAndCString_GrowsOntoHeap()
    {
        std.basic_string* s = Native.Str("abc");
        Module1.StringAddAssign(s, Native.Str("-0123456789abcdef"));
        Module1.StringAddAssign(s, (sbyte)'!');
        Module1.StringAddAssign(s, Module1.ArenaText("xyz"));
        Assert.Equal("abc-0123456789abcdef!xyz", Native.Text(s));
        // Lengths 3 + 17 + 1 + 3 give the 24 checked at offset 16, and offset 20 holds a capacity
        // that must cover it.
        Assert.Equal(24u, *(uint*)((int)s + 16));
        Assert.True(*(uint*)((int)s + 20) >= 24u);
    }

    [Fact]
    public void Find_GivesPositionOrNpos()
    {
        std.basic_string* s = Native.Str("hello world, hello");
        // Positions are zero-based: world starts at 6, a search from 13 finds the second hello
        // exactly there, and a miss gives uint.MaxValue.
        Assert.Equal(6u, Module1.StringFind(s, Module1.ArenaText("world"), 0));
        Assert.Equal(13u, Module1.StringFind(s, Module1.ArenaText("hello"), 13));
        Assert.Equal(uint.MaxValue, Module1.StringFind(s, Module1.ArenaText("word"), 0));
    }

    [Fact]
    public void CharacterSearch_FindsOrGivesNull()
    {
        sbyte* text = Module1.ArenaText("hello world");
        // The count limits the search to the first n characters. With 7 the w at index 6 is found;
        // with 6 it lies outside and null comes back.
        Assert.True(Module1.FindChar(text, 7, Module1.ArenaText("w")) == text + 6);
        Assert.True(Module1.FindChar(text, 6, Module1.ArenaText("w")) == null);
        Assert.True(Module1.strchr(text, 'w') == text + 6);
        Assert.True(Module1.strchr(text, 'z') == null);
    }

    [Fact]
    public void OffsetCheck_AcceptsLength_ThrowsPastEnd()
    {
        std.ed* s = (std.ed*)Native.Str("abc");
        // An offset equal to the length (3) is accepted; one past it throws std.out_of_range.
        Module1.StringCheckOffset(s, 3);
        Assert.Throws<std.out_of_range>(() => Module1.StringCheckOffset(s, 4));
    }

    [Fact]
    public void Emptiness_AndCStringComparison()
    {
        Assert.True(Module1.StringEmpty(Native.Str("")));
        Assert.False(Module1.StringEmpty(Native.Str("x")));
        // The CString here is one pointer-sized field, set by hand to the address of its character
        // data.
        ATL.CStringT* cs = Native.Block<ATL.CStringT>(4);
        *(int*)cs = (int)Module1.ArenaText("abc");
        Assert.True(Module1.CStringEquals(cs, Module1.ArenaText("abc")));
        Assert.False(Module1.CStringEquals(cs, Module1.ArenaText("abd")));
        Assert.False(Module1.CStringNotEquals(cs, Module1.ArenaText("abc")));
        Assert.True(Module1.CStringNotEquals(cs, Module1.ArenaText("abd")));
    }
}

public unsafe class VectorTests
{
    [Fact]
    public void StringsPushedPastCapacity_KeepAllValues()
    {
        // The 12-byte vector starts zeroed. Offset 0 holds the start of the elements and offset 4
        // the end of the used part, as the checks below read them.
        std.hp* v = Native.Block<std.hp>(12);
        // Lengths 0, 3, ..., 27 mix empty, short and long strings, so each reallocation has to
        // carry every kind across.
        string[] values = Enumerable.Range(0, 10).Select(i => new string((char)('a' + i), i * 3)).ToArray();
        foreach (string value in values)
        {
            Module1.StringVectorPushBack(v, Native.Str(value));
        }
        // Ten 24-byte elements span 240 bytes.
        Assert.Equal(10 * 24, *(int*)((int)v + 4) - *(int*)v);
        Assert.Equal(values, Helpers.Texts((std.basic_string*)*(int*)v, 10));
    }

    [Fact]
    public void ControlPointers_PushedAndReleased()
    {
        std.lk* statics = Native.Block<std.lk>(12);
        std.ll* combos = Native.Block<std.ll>(12);
        int* item = Native.Block<int>(4);
        for (int i = 1; i <= 5; i++)
        {
            *item = i;
            // The same slot is reused, so the checks below pass only if each push stores the value
            // the slot held at that moment.
            Module1.StaticVectorPushBack(statics, (CStatic**)item);
            *item = -i;
            Module1.ComboVectorPushBack(combos, (CComboBox**)item);
        }
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Enumerable.Range(0, 5).Select(i => ((int*)*(int*)statics)[i]));
        Assert.Equal(new[] { -1, -2, -3, -4, -5 }, Enumerable.Range(0, 5).Select(i => ((int*)*(int*)combos)[i]));
        Module1.StaticVectorFree(statics);
        Module1.ComboVectorFree(combos);
        // After freeing, all three words of both vectors read zero.
        Assert.All(new[] { 0, 4, 8 }, o => Assert.Equal(0, *(int*)((int)statics + o) | *(int*)((int)combos + o)));
    }
}

public unsafe class NetFileTests
{
    // Answers one request on loopback with body over HTTP/1.0, holding the reply until release is
    // set.
    static string Serve(string body, ManualResetEventSlim requested = null, ManualResetEventSlim release = null)
    {
        // Port 0 lets the system choose a free port, which is read back below to build the URL.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                // Reading up to the blank line consumes the request headers before replying.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                requested?.Set();
                // Waiting on release lets a test act while the download is in progress; the 5000
                // ms limit ends the wait if release is never set.
                release?.Wait(5000);
                // Content-Length uses body.Length, which matches the byte count because the text
                // is ASCII.
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
                stream.Write(reply, 0, reply.Length);
            }
            listener.Stop();
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/file.bin";
    }

    // Starts download 42 of url to local; its window records each (message, wParam, lParam).
    static CGetNetFile* Start(string url, string local, List<(uint, uint, uint)> posted)
    {
        // The window records every message it receives, so a test can check both what was posted
        // and how many times.
        CGetNetFile* p = Helpers.Download(42, Module1.CreateWindow((m, w, l) => { posted.Add((m, w, l)); return 0; }));
        // The URL goes in the string at offset 4 and the local path in the one at offset 76, both
        // before the download starts.
        Module1.StringAssign((std.basic_string*)((int)p + 4), Module1.ArenaText(url));
        Module1.StringAssign((std.basic_string*)((int)p + 76), Module1.ArenaText(local));
        Module1.StartDownloadNetFile(p);
        return p;
    }

    static string TempPath() => Path.Combine(Path.GetTempPath(), "netfile-" + Guid.NewGuid().ToString("N"));

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Fetch_WritesLocalFile_AndPostsStatus0(bool overHttp)
    {
        string body = "file content", source = TempPath(), local = TempPath();
        File.WriteAllText(source, body);
        var posted = new List<(uint, uint, uint)>();
        // The same checks run over loopback HTTP and over a file URI built from a temp file.
        CGetNetFile* p = Start(overHttp ? Serve(body) : new Uri(source).AbsoluteUri, local, posted);
        Helpers.Pump(() => posted.Count > 0);
        // Exactly one notice is expected: message 1025, with the download id 42 as wParam and 0 as
        // lParam. The 0 matches the status stored at offset 140.
        Assert.Equal(new[] { (1025u, 42u, 0u) }, posted);
        Assert.Equal(0, *(int*)((int)p + 140));
        Assert.Equal(body, File.ReadAllText(local));
        File.Delete(source);
        File.Delete(local);
    }

    [Theory]
    [InlineData(null, 1u)]
    [InlineData("<!DOCTYPE html><html><body>Not found</body></html>", 3u)]
    public void UnopenableSourceOrHtmlPage_GivesStatus_AndLeavesNoFile(string page, uint status)
    {
        string local = TempPath();
        var posted = new List<(uint, uint, uint)>();
        // A file URI to a path that was never created cannot be opened and gives status 1; a
        // served HTML page gives 3.
        CGetNetFile* p = Start(page == null ? new Uri(TempPath()).AbsoluteUri : Serve(page), local, posted);
        Helpers.Pump(() => posted.Count > 0);
        Assert.Equal(new[] { (1025u, 42u, status) }, posted);
        Assert.Equal(status, *(uint*)((int)p + 140));
        // Either failure leaves no file at the local path.
        Assert.False(File.Exists(local));
    }

    [Fact]
    public void StopDuringRun_GivesStatus4_PostedOnce()
    {
        string local = TempPath();
        var requested = new ManualResetEventSlim();
        var release = new ManualResetEventSlim();
        var posted = new List<(uint, uint, uint)>();
        CGetNetFile* p = Start(Serve("content", requested, release), local, posted);
        // Stopping only after the server has the request puts the stop in the middle of a running
        // download.
        Assert.True(requested.Wait(5000));
        Assert.True(Module1.NetFileStop(p));
        release.Set();
        // The pump waits for the byte at offset 144 to drop to zero. The loop then keeps
        // dispatching while DispatchMessage returns true, so a second notice would be caught.
        Helpers.Pump(() => *((byte*)p + 144) == 0);
        while (Module1.DispatchMessage(100))
        {
        }
        // The stop gives status 4, posted once.
        Assert.Equal(new[] { (1025u, 42u, 4u) }, posted);
        Assert.Equal(4, *(int*)((int)p + 140));
        Assert.False(File.Exists(local));
    }

    [Fact]
    public void FolderAndFile_AreToldApart()
    {
        string folder = Path.GetTempPath(), file = TempPath(), missing = TempPath();
        File.WriteAllText(file, "x");
        Assert.Equal((true, false), (Module1.IsDirectory(Native.Str(folder)), Module1.IsFile(Native.Str(folder))));
        Assert.Equal((false, true), (Module1.IsDirectory(Native.Str(file)), Module1.IsFile(Native.Str(file))));
        // A missing path is neither a directory nor a file.
        Assert.Equal((false, false), (Module1.IsDirectory(Native.Str(missing)), Module1.IsFile(Native.Str(missing))));
        File.Delete(file);
    }
}

public unsafe class NetFileDialogTests
{
    // A dialog whose downloads have ids 11, 12 and 13, and a window that hands notices to
    // NetFileDlgOnNotice.
    static CGetNetFileDlg* Dialog(out int window)
    {
        // The 480-byte block stays zero except for the three ids written at offsets 328, 332 and
        // 336.
        int dlg = (int)Native.Block<CGetNetFileDlg>(480);
        for (int i = 0; i < 3; i++)
        {
            *(int*)(dlg + 328 + 4 * i) = 11 + i;
        }
        // Only message 1025 is forwarded to NetFileDlgOnNotice, passing wParam and lParam on;
        // every other message answers 0.
        window = Module1.CreateWindow((m, w, l) => m == 1025 ? Module1.NetFileDlgOnNotice((CGetNetFileDlg*)dlg, w, (int)l) : 0);
        return (CGetNetFileDlg*)dlg;
    }

    // Reads an item's text, after setting it when set is given.
    static string Item(CGetNetFileDlg* dlg, int item, string set = null)
    {
        // Setting and reading happen under the dictionary's lock, so the stored text cannot change
        // between the two steps.
        lock (Module1.dialogItemTexts)
        {
            if (set != null)
            {
                Module1.dialogItemTexts[((int)dlg, item)] = set;
            }
            // An item that was never set gives null, which PostedNotice relies on to wait for the
            // first text.
            Module1.dialogItemTexts.TryGetValue(((int)dlg, item), out string text);
            return text;
        }
    }

    [Fact]
    public void SentNotice_ReachesHandlerOfItsDownload_UnknownIdAnswers0()
    {
        CGetNetFileDlg* dlg = Dialog(out int window);
        for (int id = 11; id <= 13; id++)
        {
            Item(dlg, 2012, "");
            // Each id from 11 to 13 is found in the dialog's table. The send returns 1, and the
            // notice writes a text containing complete into item 2012.
            Assert.Equal(1, Module1.NetFileSendNotice(Helpers.Download(id, window), 0, 0));
            Assert.Contains("complete", Item(dlg, 2012));
        }
        Item(dlg, 2012, "");
        // Id 99 matches none of the three, so the send returns 0 and item 2012 stays empty.
        Assert.Equal(0, Module1.NetFileSendNotice(Helpers.Download(99, window), 0, 0));
        Assert.Equal("", Item(dlg, 2012));
    }

    [Fact]
    public void PostedNotice_ShowsOutcomeByStatus()
    {
        CGetNetFileDlg* dlg = Dialog(out int window);
        Module1.NetFilePostNotice(Helpers.Download(12, window), 0, 0);
        // A posted notice arrives only while pumping. The first wait ends when item 2012 gets any
        // text, the second when that text changes.
        Helpers.Pump(() => Item(dlg, 2012) != null);
        string complete = Item(dlg, 2012);
        // A last argument of 1 instead of 0 changes the shown outcome away from complete.
        Module1.NetFilePostNotice(Helpers.Download(12, window), 0, 1);
        Helpers.Pump(() => Item(dlg, 2012) != complete);
        Assert.Contains("complete", complete);
        Assert.DoesNotContain("complete", Item(dlg, 2012));
    }

    [Fact]
    public void DataExchange_MovesTextBothWays_AndBindsControl()
    {
        CGetNetFileDlg* dlg = Dialog(out _);
        int* dx = Native.Block<int>(8);
        // dx[0] set to 1 moves the text of item 2013 into the string pointer at offset 472; the
        // dialog pointer sits in dx[1].
        dx[0] = 1;
        dx[1] = (int)dlg;
        Item(dlg, 2013, "typed in");
        Module1.NetFileDlgDataExchange(dlg, (CDataExchange*)dx);
        Assert.Equal("typed in", Native.Text((sbyte*)*(int*)((int)dlg + 472)));
        lock (Module1.controlItems)
        {
            // The exchange also records the control at offset 176 as item 2005 of this dialog.
            Assert.Equal(((int)dlg, 2005), Module1.controlItems[(int)dlg + 176]);
        }
        // With dx[0] at 0 the direction reverses, and the field's text is written to item 2013.
        dx[0] = 0;
        *(int*)((int)dlg + 472) = (int)Module1.ArenaText("shown");
        Module1.NetFileDlgDataExchange(dlg, (CDataExchange*)dx);
        Assert.Equal("shown", Item(dlg, 2013));
    }

    [Fact]
    public void Refresh_SelectsFirstEntryOfEachCombo()
    {
        CGetNetFileDlg* dlg = Dialog(out _);
        int* slot = Native.Block<int>(4);
        int[] combos = new int[3];
        for (int i = 0; i < 3; i++)
        {
            *slot = combos[i] = (int)Native.Block<CComboBox>(16);
            // Each combo starts with selection -1 and is pushed into the vector at offset 304.
            Module1.SetCurSel((CComboBox*)*slot, -1);
            Module1.ComboVectorPushBack((std.ll*)((int)dlg + 304), (CComboBox**)slot);
        }
        // daj is expected to set the selection of every combo in that vector to 0.
        Module1.daj(dlg);
        lock (Module1.comboSelections)
        {
            Assert.All(combos, c => Assert.Equal(0, Module1.comboSelections[c]));
        }
    }
}

public unsafe class RegistryAndEnvironmentTests
{
    [Fact]
    public void RegistryString_WrittenAnswersTrue_NullKeyFalse()
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\ManagedLayerTests"))
        {
            string name = "NetFile-" + Guid.NewGuid().ToString("N");
            // The value is longer than sixteen characters. The write returns true and the value is
            // readable through the managed registry API.
            Assert.True(Module1.RegSetString(Module1.OpenKeyHandle(key), Native.Str(name), Native.Str("a value past sixteen chars")));
            Assert.Equal("a value past sixteen chars", key.GetValue(name));
            key.DeleteValue(name);
            // A null key returns false and leaves no value behind.
            Assert.False(Module1.RegSetString(null, Native.Str(name), Native.Str("v")));
            Assert.Null(key.GetValue(name));
        }
    }

    [Fact]
    public void EnvironmentVariable_TooSmallBufferGivesSizeNeeded_UnsetGives0()
    {
        string name = "NETFILE_" + Guid.NewGuid().ToString("N");
        sbyte* buffer = Native.Block<sbyte>(2);
        Environment.SetEnvironmentVariable(name, "hello");
        // A two-byte buffer is too small for hello, so the call returns 6, the length plus the
        // terminating null.
        Assert.Equal(6u, Module1.GetEnvironmentVariable(Module1.ArenaText(name), buffer, 2));
        Environment.SetEnvironmentVariable(name, null);
        // An unset variable returns 0.
        Assert.Equal(0u, Module1.GetEnvironmentVariable(Module1.ArenaText(name), buffer, 2));
    }
}

public unsafe class DateTests
{
    [Theory]
    [InlineData(0.6, 1.0)]
    [InlineData(-86400.6, -86401.0)]
    public void SpanSeconds_RoundHalfAwayFromZero(double seconds, double expected)
    {
        ATL.COleDateTimeSpan* span = Native.Block<ATL.COleDateTimeSpan>(16);
        // The span is stored in days, hence the division by 86400.
        Module1.DateSpanInit(span, seconds / 86400.0);
        // 0.6 s gives 1 and -86400.6 gives -86401, so negative values round away from zero just as
        // positive ones do.
        Assert.Equal(expected, Module1.DateSpanTotalSeconds(span));
    }

    [Fact]
    public void NegativeDates_ConvertBothWays_PositivePassesThrough()
    {
        // Negative values are mapped between the two forms (-1.25 and -2.75 here), while positive
        // values pass through unchanged.
        Assert.Equal(-2.75, Module1.OleDateToLinear(-1.25));
        Assert.Equal(-1.25, Module1.LinearToOleDate(-2.75));
        Assert.Equal(1.25, Module1.OleDateToLinear(1.25));
        Assert.Equal(1.25, Module1.LinearToOleDate(1.25));
    }

    [Fact]
    public void SpanRangeCheck_SetResetsStatus_CheckOnlyMarks()
    {
        ATL.COleDateTimeSpan* span = Native.Block<ATL.COleDateTimeSpan>(16);
        int* status = (int*)((int)span + 8);
        Module1.DateSpanInit(span, -3615898.0);
        // Init with a span beyond the range sets the status at offset 8 to 1, and an in-range Init
        // resets it to 0.
        Assert.Equal(1, *status);
        Module1.DateSpanInit(span, 10.0);
        Assert.Equal(0, *status);
        *(double*)span = 3615898.0;
        Module1.DateSpanCheckRange(span);
        Assert.Equal(1, *status);
        *(double*)span = 10.0;
        Module1.DateSpanCheckRange(span);
        // Checking an in-range value leaves the earlier 1 in place; here only Init cleared the
        // mark.
        Assert.Equal(1, *status);
    }

    [Fact]
    public void SystemTime_BecomesDate_InvalidDayReturns0()
    {
        ushort* st = Native.Block<ushort>(16);
        // The words follow SYSTEMTIME order: year, month, day of week, day, hour. Day of week is
        // left at zero.
        st[0] = 2000;
        st[1] = 1;
        st[3] = 1;
        st[4] = 12;
        ATL.COleDateTime* date = Native.Block<ATL.COleDateTime>(16);
        Assert.Equal(1, Module1.OleDateSetSystemTime(date, (_SYSTEMTIME*)st));
        // Noon on 1 January 2000 is 36526.5 days from the OLE epoch.
        Assert.Equal(36526.5, *(double*)date);
        st[1] = 2;
        st[3] = 30;
        // 30 February is rejected and the call returns 0.
        Assert.Equal(0, Module1.OleDateSetSystemTime(date, (_SYSTEMTIME*)st));
    }
}
