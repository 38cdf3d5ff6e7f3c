// Stand-in for MFC's windows and data exchange: a dialog item's text and a combo box's selection
// are kept here, where a caller can read them back. The classes are declarations only.
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal struct CWnd { }
internal struct CDataExchange { }
internal struct CStatic { }
internal struct CComboBox { }
internal struct CObject { }
internal struct AFX_MSGMAP { }

internal unsafe partial class Module1
{
    /// <summary>
    /// The text of each dialog's items, by dialog and item id.
    /// </summary>
    internal static readonly Dictionary<(int Dialog, int Item), string> dialogItemTexts = new Dictionary<(int Dialog, int Item), string>();

    /// <summary>
    /// The dialog and item id that each bound control stands for.
    /// </summary>
    internal static readonly Dictionary<int, (int Dialog, int Item)> controlItems = new Dictionary<int, (int Dialog, int Item)>();

    internal static readonly Dictionary<int, int> comboSelections = new Dictionary<int, int>();

    internal static void SetDlgItemText(CWnd* _This, int nID, sbyte* lpszString)
    {
        lock (dialogItemTexts)
        {
            dialogItemTexts[((int)_This, nID)] = Marshal.PtrToStringAnsi((System.IntPtr)lpszString);
        }
    }

    /// <summary>
    /// Moves text from the item to the CString when the save flag (+0) is set, else the other way.
    /// </summary>
    internal static void DDX_Text(CDataExchange* pDX, int nIDC, ATL.CStringT* value)
    {
        CWnd* dialog = (CWnd*)*(int*)((int)pDX + 4);
        if (*(int*)pDX == 0)
        {
            sbyte empty = 0;
            SetDlgItemText(dialog, nIDC, *(int*)value != 0 ? (sbyte*)*(int*)value : &empty);
            return;
        }
        string text;
        lock (dialogItemTexts)
        {
            dialogItemTexts.TryGetValue(((int)dialog, nIDC), out text);
        }
        delete((void*)*(int*)value, 0uL);
        *(int*)value = string.IsNullOrEmpty(text) ? 0 : (int)ArenaText(text);
    }

    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        lock (controlItems)
        {
            controlItems[(int)rControl] = (*(int*)((int)pDX + 4), nIDC);
        }
    }

    internal static int SetCurSel(CComboBox* _This, int nSelect)
    {
        lock (comboSelections)
        {
            comboSelections[(int)_This] = nSelect;
        }
        return nSelect;
    }
}
