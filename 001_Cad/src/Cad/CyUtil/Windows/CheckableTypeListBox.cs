using System.Windows.Forms;
using Cad.CyUtil.Collections;

namespace Cad.CyUtil.Windows.Forms
{
	/// <summary>A checked list box that shows a <see cref="CheckableTypeList"/> and keeps its checked states.</summary>
	public class CheckableTypeListBox : CheckedListBox
	{
		private CheckableTypeList typeSelection;

		/// <summary>The shown list; checking an item sets its entry's state.</summary>
		public CheckableTypeList TypeSelection
		{
			get { return typeSelection; }
			set
			{
				typeSelection = value;
				Items.Clear();
				if (value == null)
					return;
				foreach (CheckableType t in value)
					Items.Add(t, t.Checked);
			}
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			base.OnItemCheck(ice);
			((CheckableType)Items[ice.Index]).Checked = ice.NewValue == CheckState.Checked;
		}

		private void SetAll(bool? state)
		{
			for (int i = 0; i < Items.Count; i++)
				SetItemChecked(i, state ?? !GetItemChecked(i));
		}

		public void SelectAll()
		{
			SetAll(true);
		}

		public void SelectNone()
		{
			SetAll(false);
		}

		/// <summary>Inverts every item's checked state.</summary>
		public void SelectionInvert()
		{
			SetAll(null);
		}
	}
}
