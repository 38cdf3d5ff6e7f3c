/*
 * Orders ListViewItem objects by the text of one sub-item column with culture-sensitive string
 * comparison, negating the result for descending order; the parameterless constructor sorts column
 * 0 ascending.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ChemDrawManaged.k
{
    internal class ListViewItemComparer : IComparer
	{
		private int columnIndex;
		private SortOrder sortOrder;

		public ListViewItemComparer(int inColumnIndex, SortOrder inSortOrder)
		{
			columnIndex = inColumnIndex;
			sortOrder = inSortOrder;
		}

		public ListViewItemComparer()
		{
			columnIndex = 0;
			sortOrder = SortOrder.Ascending;
		}

		public virtual int Compare(object x, object y)
		{
			int result = string.Compare(((ListViewItem)x).SubItems[columnIndex].Text, ((ListViewItem)y).SubItems[columnIndex].Text);
			// SortOrder.None falls through here and sorts the same as Ascending.
			if (sortOrder == SortOrder.Descending)
			{
				result = -result;
			}
			return result;
		}
	}
}
