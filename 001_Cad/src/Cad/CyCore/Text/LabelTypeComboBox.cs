/*
 * An image-only combo box that lists the child text label types in a fixed order, one item per
 * type.
 */
using System.Linq;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Text
{
	public class LabelTypeComboBox : ImageComboBox
	{
		public LabelTypeComboBox()
		{
		}

		public void InitializeContent()
		{
			base.Items.Clear();
			this.AddItems(new ChildTextLabelType[] { ChildTextLabelType.PlainText, ChildTextLabelType.BaseLine, ChildTextLabelType.RoundBoxItemText, ChildTextLabelType.RoundBox, ChildTextLabelType.Rect });
		}

		private void AddItems(ChildTextLabelType[] childTextLabelTypes)
		{
			base.Items.Clear();
			for (int i = 0; i < childTextLabelTypes.Length; i++)
			{
				// Each item has no text, the bitmap resource named imgLabelType plus the enum name
				// (imgLabelTypeRect for Rect), and the enum value.
				ImageComboBoxItem imageComboBoxItem = new ImageComboBoxItem("", ResourceHelper.LoadBitmap(string.Concat("imgLabelType", childTextLabelTypes[i].ToString())), childTextLabelTypes[i]);
				base.Items.Add(imageComboBoxItem);
			}
		}
	}
}
