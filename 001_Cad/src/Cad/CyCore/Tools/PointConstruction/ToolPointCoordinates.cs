/*
 * Lets the user type a point's coordinates: on activation a dialog opens with the point given to
 * the constructor, and the tool pops itself from the document's tool stack with Point on OK or
 * Done on cancel.
 */
using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyCore.Resources;
namespace Cad.CyCore.Tools.PointConstruction
{
	public class ToolPointCoordinates : Tool
	{
		private Tool parent;

		public ToolPointCoordinates(Tool tool, Document doc, BFoil foil, string undoText, Cursors.Cursor cursor, ExclusiveMode exclusiveMode, Vector3 point)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			this.currentPoint = point;
			this.parent = tool;
		}


		private void Re()
		{

			Form form = this.CurrentViewMap.View as Form;
			// A new vector is handed to the dialog and assigned back to currentPoint only on OK.
			Vector3 point = new Vector3(this.currentPoint);
			EditPointDialog dlg = new EditPointDialog(point) { Title = ResourceHelper.GetString("strCoordinateInput") };
			if (dlg.ShowDialog(form) == DialogResult.OK)
			{
				this.currentPoint = point;
				ToolStack stack = this.document.ToolStack;
				if (stack != null)
				{ stack.Pop(Tool.Result.Point); }
			}
			else
			{
				ToolStack stack = this.document.ToolStack;
				if (stack != null)
				{ stack.Pop(Tool.Result.Done); }
			}
		}

		public override void OnActivate()
		{
			base.OnActivate();
			Re();

		}


		protected override Tool.Result TransferPoint(Vector3 point)
		{ return Tool.Result.Point; }

	}
}
