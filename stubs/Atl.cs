// Stand-in for ATL: the CString (ATL.CStringT, +0 the pointer to its NUL-ended arena text, 0 when
// empty), its comparison with a C string, and SYSTEMTIME to OLE date. The date types are
// declarations only.
using System;

namespace ATL
{
    internal struct CStringT { }
    internal struct COleDateTime { }
    internal struct COleDateTimeSpan { }
    internal struct CTime { }
}

internal unsafe partial class Module1
{
    internal static unsafe int CStringCompare(ATL.CStringT* str1, sbyte* psz2)
    {
        sbyte empty = 0;
        sbyte* text = *(int*)str1 != 0 ? (sbyte*)*(int*)str1 : &empty;
        return strcmp(text, psz2);
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    static extern int strcmp(sbyte* _Str1, sbyte* _Str2);

    /// <summary>
    /// Days since 1899-12-30, with the time as the fraction; 0 for a date that does not exist.
    /// </summary>
    internal static unsafe int SystemTimeToOleDate(_SYSTEMTIME* systimeSrc, double* dtDest)
    {
        ushort* st = (ushort*)systimeSrc;
        try
        {
            *dtDest = new DateTime(st[0], st[1], st[3], st[4], st[5], st[6], st[7]).ToOADate();
            return 1;
        }
        catch (Exception e) when (e is ArgumentOutOfRangeException || e is OverflowException)
        {
            return 0;
        }
    }
}
