using System.Linq;
using System.Windows.Forms;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.UndoRedo;
using Cad.CyMath;
using Cad.MiveTro.Graphics2D;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>The document's jobs: moving a selection to a foil.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void ChangingTheFoilOfObjectsFromTwoFoilsTakesEachOffItsOwn()
		{
			(Document doc, BFoil foil) = Doc();
			BFoil second = new BFoil(doc, "Second", new WorkingPlane("Second"));
			doc.AddFoil(second, true);
			BFoil target = new BFoil(doc, "Target", new WorkingPlane("Target"));
			doc.AddFoil(target, true);
			BaseLine a = Line(doc, 0, 0, 1, 0), b = Line(doc, 0, 1, 1, 1);
			doc.Insert(a, foil, Document.UndoMode.None);
			doc.Insert(b, second, Document.UndoMode.None);
			doc.ChangeObjectFoil(new BaseObjectCollList { a, b }, target, true);
			Assert.Same(target, b.Foil);
			Assert.DoesNotContain(b, second.BaseObjectList.Cast<object>());
			Assert.Equal(new object[] { a, b }, target.BaseObjectList.Cast<object>().Where(o => o == a || o == b));
		}
	}
}
