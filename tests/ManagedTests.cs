/*
 * Drives three managed pieces through Windows Forms and Assert checks. The first is a functor that
 * turns a native function block into a click handler. The second is a list view comparer that
 * sorts on one column in either direction. The last covers the version strings and the add-in base
 * type.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ChemDrawManaged.k;
using Xunit;

public unsafe class EventHandlerDelegateFunctorTests
{
    int calls;
    Action callback;

    [Fact]
    public void Boost_function_runs_on_each_click_until_disposed()
    {
        // The delegate is kept in a field so it stays reachable while native code holds the
        // pointer taken from it.
        callback = () => calls++;
        boost.function* function = Native.Block<boost.function>(40u);
        Module1.BindFunction(function, Marshal.GetFunctionPointerForDelegate(callback));
        var functor = new EventHandlerDelegateFunctor(function);
        // Clearing the source block after the functor is built checks that the clicks below still
        // reach the callback without it.
        Module1.FunctionClear((boost.function0*)function);
        using (var form = new Form())
        {
            var button = new Button();
            form.Controls.Add(button);
            form.Show();
            button.Click += functor.GetDelegate();
            button.PerformClick();
            button.PerformClick();
        }
        // Two PerformClick calls give 2. Dispose is then called twice to check that a repeated
        // dispose does not throw.
        Assert.Equal(2, calls);
        functor.Dispose();
        functor.Dispose();
    }
}

public class ListViewItemComparerTests
{
    [Fact]
    public void Sorts_a_list_view_on_the_chosen_column_both_ways()
    {
        using (var form = new Form())
        {
            var list = new ListView { View = View.Details };
            list.Columns.Add("Name");
            list.Columns.Add("Formula");
            foreach (string[] row in new[] { new[] { "a", "CH4" }, new[] { "b", "C6H6" }, new[] { "c", "C2H2" } })
            {
                list.Items.Add(new ListViewItem(row) { Tag = new ListItemInfo() });
            }
            form.Controls.Add(list);
            form.Show();
            list.ListViewItemSorter = new ListViewItemComparer(1, SortOrder.Ascending);
            // Ordinal order of the formulas is C2H2, C6H6, CH4 ('2' < '6' < 'H'), so ascending
            // gives c b a.
            Assert.Equal("c b a", Names(list));
            list.ListViewItemSorter = new ListViewItemComparer(1, SortOrder.Descending);
            Assert.Equal("a b c", Names(list));
            // The Tag set on each row survives the sorting.
            Assert.IsType<ListItemInfo>(list.Items[0].Tag);
        }
    }

    static string Names(ListView list)
    {
        string names = "";
        foreach (ListViewItem item in list.Items)
        {
            names += (names.Length == 0 ? "" : " ") + item.Text;
        }
        return names;
    }
}

public class GlobalConstantsTests
{
    [Fact]
    public void File_version_is_the_librarys_own_and_a_host_makes_the_add_in_base()
    {
        Assert.StartsWith(GlobalConstants.OfficeVersionMajorString + ".", GlobalConstants.FileVersion);
        Assert.Equal(GlobalConstants.OfficeVersionMajorString + ".0", GlobalConstants.FileVersionForDisplay);
        Assert.NotNull(Activator.CreateInstance(typeof(ChemDrawAddInAPI.ChemDrawBase)));
    }
}
