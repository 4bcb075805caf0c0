using System;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Printing;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Application = Cad.CyCore.Application;
using Xunit;

namespace Cad.Tests
{
	public partial class CadJobTests
	{
		[Fact]
		public void EscapeInThePrintAreaToolPrintsNothingAndEnterPrintsTheView()
		{
			(Document doc, BFoil foil) = Doc();
			PrintDocument printDocument = new PrintDocument();
			int jobs = 0;
			// Each job is counted and stopped before it needs a printer.
			printDocument.BeginPrint += (s, e) => { jobs++; e.Cancel = true; };
			// A main form that hands out printDocument (the shared fake hands out none).
			WithMDIParent(Fake.Of<IMDIParent>(c => c.MethodName == "get_PrintDocument" ? printDocument : null), () =>
			{
				foreach (Keys key in new[] { Keys.Escape, Keys.Enter })
				{
					ToolPrintArea tool = new ToolPrintArea(doc, foil, new Vector2(0, 0), new Vector2(2, 3));
					tool.ChangeDefaultViewMap(Fake.Of<IViewMap>());
					Assert.Equal(Tool.Result.Done, tool.OnKeyDown(null, new KeyEventArgs(key), null));
					Assert.Equal(key == Keys.Escape ? 0 : 1, jobs);
				}
			});
		}
	}
}
