/*
 * Orders ListView rows for sorting. Column 0 is compared by the first dotted four-part number
 * found in its text, and every other column is compared as a whole integer. IPComparer and
 * IntComparer each apply the chosen SortOrder themselves, so Compare only picks which one to call.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Sydavan.Console.UserControls
{
	// subclass sort orders the list comparing
	// columns by IP	
	internal class ListViewItemIPComparer : IComparer 
	{		
		private int col;
		private SortOrder m_SortOrder = SortOrder.Ascending;

		public ListViewItemIPComparer(int column, SortOrder order) 
		{
			col = column;
			m_SortOrder = order;
		}

		public int Compare(object x, object y) 
		{
			// custom ip sort on the first column
			if( col == 0)
				return IPComparer(((ListViewItem )x).SubItems[0].Text,
					((ListViewItem )y).SubItems[0].Text);  

			return IntComparer(((ListViewItem )x).SubItems[col].Text,
				((ListViewItem)y).SubItems[col].Text);
		}

		private int IPComparer(string s1,string s2)
		{
			int returnVal = 0;
			try
			{
				Version v1 = IPStringToVersion(s1);			
				Version v2 = IPStringToVersion(s2);
				if( v1<v2 )
				{
					returnVal = -1;
				}
				else if( v2 < v1 )
				{
					returnVal = 1;
				}
				else
				{						
					returnVal = 0;
				}
			}
			catch
			{}

			if( m_SortOrder == SortOrder.Descending )
				return -returnVal;

			return returnVal;

		}

		private Version IPStringToVersion(string s)
		{
			try
			{
				if( s!=null && s.Length>0 )
				{
					Match m;
					m = Regex.Match(s,@"\d{1,3}(\.\d{1,3}){3}");
					if( m.Success )
					{
						return new Version(m.Value);
					}
				}
			}
			catch
			{}
			return new Version();
		}

		/// <summary>
		/// Empty or unparseable text counts as 0, each side on its own.
		/// </summary>
		private int IntComparer(string s1,string s2)
		{
			int i1 = 0;
			int i2 = 0;
			try
			{
				if( s1!=null && s1.Length>0 )
				{
					Int32.TryParse(s1, out i1);
				}
				if( s2!=null && s2.Length>0 )
				{
					Int32.TryParse(s2, out i2);
				}
			}
			catch
			{				
			}
			// Descending order swaps the operands instead of negating the result. For example,
			// "12" against "" gives 12 - 0 = 12 ascending and -12 descending.
			if( m_SortOrder == SortOrder.Descending )
				return i2 - i1;
			return i1 - i2;

		}


	} // ListViewIPComparer
} // Console.UserControls
