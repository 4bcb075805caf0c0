/*
 * Tests document-level jobs on live documents: pasting a copied solid onto a foil on another
 * level, moving objects from two foils onto a third, running an update inside an undo entry the
 * caller already opened, opening a document by a bare file name, closing with no active document,
 * and saving. Several tests set static or private fields of Application or DocumentManager by
 * reflection. They put the old value back, or clear it, in a finally block, so later tests in the
 * same process start from known state. Files are written under Dir.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyCore.UndoRedo;
using Cad.CyMath;
using Cad.CyUtil.IO;
using Cad.MiveTro.Graphics2D;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>A line the formatter refuses to write: its class is not marked serializable.</summary>
	public class UnwritableLine : BaseLine
	{
		/// <summary>
		/// The geometry is an ordinary line from (0,0,0) to (1,1,0), so the document treats it like
		/// any BaseLine; only writing its type fails.
		/// </summary>
		public UnwritableLine(Document doc) : base(doc, false, new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Cad.CyCore.Graphics2D.Line2DProperties(typeof(BaseLine), 0), true) { }
	}

	/// <summary>The document's jobs: pasting onto another level, moving a selection to a foil, updates inside an undo step.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void PastingFromAFoilOnAnotherLevelKeepsTheHeightAboveTheFoil()
		{
			InView(false, (main, doc, map) =>
			{
				WorkingPlane plane = new WorkingPlane("Upper");
				// Lifts the new level's plane to height 3, so a solid drawn at z = 4 stands 1
				// above it.
				plane.PlanePoint.z = 3;
				BFoil upper = new BFoilShell(doc, plane);
				doc.AddFoil(upper, true);
				Assert.IsType<BFoilShell>(map.ActiveFoil);
				// Reads the height of whichever foil the view has active when the paste runs,
				// which is where the copy must land.
				double below = map.ActiveFoil.WorkingPlane.PlanePoint.z;
				BaseSolidConstructionPath solid = Sweep(doc, upper, new Vector3(0, 0, 4), new Vector3(4, 0, 4));
				doc.SelectObject(solid, true);
				doc.CopySelection();
				doc.Paste((IView)main.ActiveMdiChild, false);
				// Exactly one solid must be on the active foil, so the paste put a single copy
				// there.
				BaseSolidConstructionPath pasted = Assert.Single(map.ActiveFoil.BaseObjectList.OfType<BaseSolidConstructionPath>());
				// Worked case: the source stands at 4 on a plane at 3, so the copy must start 1
				// above the active foil's plane, compared to 9 digits.
				Assert.Equal(below + 1, PathStart(pasted).z, 9);
			});
		}

		[Fact]
		public void ChangingTheFoilOfObjectsFromTwoFoilsTakesEachOffItsOwn()
		{
			(Document doc, BFoil foil) = Doc();
			BFoil second = new BFoil(doc, "Second", new WorkingPlane("Second"));
			doc.AddFoil(second, true);
			BFoil target = new BFoil(doc, "Target", new WorkingPlane("Target"));
			doc.AddFoil(target, true);
			BaseLine a = Line(doc, 0, 0, 1, 0), b = Line(doc, 0, 1, 1, 1);
			// Each line goes onto a different source foil without undo, so only ChangeObjectFoil
			// below touches the undo history.
			doc.Insert(a, foil, Document.UndoMode.None);
			doc.Insert(b, second, Document.UndoMode.None);
			doc.ChangeObjectFoil(new BaseObjectCollList { a, b }, target, true);
			Assert.Same(target, b.Foil);
			// b must leave its own foil, second, and not merely the first object's foil.
			Assert.DoesNotContain(b, second.BaseObjectList.Cast<object>());
			// Other objects in target are filtered out; a and b must arrive in the order of the
			// list passed in.
			Assert.Equal(new object[] { a, b }, target.BaseObjectList.Cast<object>().Where(o => o == a || o == b));
		}

		[Fact]
		public void AnUpdateInsideTheCallersUndoEntryLeavesThatEntryOpen()
		{
			(Document doc, BFoil foil) = Doc();
			BaseLine line = Line(doc, 0, 0, 1, 0);
			doc.Insert(line, foil, Document.UndoMode.None);
			// The caller's entry is opened before the update, so the update pair runs inside it.
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Changed, "outer");
			UndoRedoEntry outer = doc.DocUndoManager.CurrentEntry;
			BaseObjectCollList objects = new BaseObjectCollList { line };
			// The value InitializeUpdate returns is handed straight to FinalizeUpdate for the same
			// list; the pair must neither close the outer entry nor leave another in its place.
			doc.FinalizeUpdate(objects, doc.InitializeUpdate(objects, "update", false));
			Assert.Same(outer, doc.DocUndoManager.CurrentEntry);
			// Closes the outer entry so the undo manager is left balanced for later tests.
			doc.DocUndoManager.CloseEntry();
		}

		[Fact]
		public void ADocumentOpenedByARelativeNameLoadsFromTheDocumentFolder()
		{
			(Document doc, BFoil foil) = Doc();
			string file = Path.Combine(Dir, "relative.cvp");
			// Writes the file under its full path first, so the bare name below has something to
			// find in Dir.
			Assert.True(new DocumentWriter().Write(doc, file, false));
			IORegister register = IOManager.IORegistry[CyFileType.CyFileTypeDocument];
			// A loader is added only when none is registered, so repeated runs do not stack extra
			// loaders.
			if (register.Loaders.Count == 0)
				register.Loaders.Add(new DocumentLoader());
			// Dir becomes a default path so "relative.cvp" resolves there; the finally block
			// removes the last entry, which relies on this one still being last.
			register.DefaultPaths.AddPath(Dir);
			try
			{
				Answering(() => Application.DocManager.OpenDocument("relative.cvp"), message => message.Close());
				// Finding the document by its full path in Dir shows the bare name was resolved
				// against the added folder.
				Document loaded = Application.DocList.Cast<Document>().FirstOrDefault(d => d.DocumentFileName == file);
				Assert.NotNull(loaded);
				// Takes the loaded document out of the global list so it does not leak into other
				// tests.
				Application.DocList.Remove(loaded);
			}
			finally
			{
				register.DefaultPaths.RemoveAt(register.DefaultPaths.Count - 1);
			}
		}

		[Fact]
		public void ClosingWithNoDocumentOpenClosesNothing()
		{
			// The private static field holding the active document is reached by reflection to
			// fake a state with none open.
			FieldInfo active = typeof(Application).GetField("activeDocument", BindingFlags.Static | BindingFlags.NonPublic);
			object before = active.GetValue(null);
			active.SetValue(null, null);
			try
			{
				WithMDIParent(Fake.Of<IMDIParent>(), () => Assert.False(Application.DocManager.CloseDocument(null)));
			}
			finally
			{
				active.SetValue(null, before);
			}
		}

		[Fact]
		public void SavingADocumentWithAnObjectThatCannotBeWrittenFailsAndKeepsTheFileBefore()
		{
			(Document doc, BFoil foil) = Doc();
			doc.Insert(Line(doc, 0, 0, 1, 0), foil, Document.UndoMode.None);
			string file = Path.Combine(Dir, "unwritable.cvp");
			DocumentWriter writer = new DocumentWriter();
			// A first save with only an ordinary line gives a file to compare against.
			Assert.True(writer.Write(doc, file, false));
			byte[] before = File.ReadAllBytes(file);
			doc.Insert(new UnwritableLine(doc), foil, Document.UndoMode.None);
			Assert.False(writer.Write(doc, file, false));
			Assert.True(writer.BugStack.ProcessAborted);
			// The failed save must leave the earlier file byte for byte, not truncated or half
			// written.
			Assert.Equal(before, File.ReadAllBytes(file));
		}

		[Fact]
		public void SavingWithTheDocumentManagersPreviewLeavesItsImageToIt()
		{
			(Document doc, BFoil foil) = Doc();
			// The preview the manager read from the file on disk, as when all documents are saved.
			FieldInfo field = typeof(DocumentManager).GetField("previewInfo", BindingFlags.Instance | BindingFlags.NonPublic);
			Bitmap image = new Bitmap(8, 8);
			// The manager's private preview holds this bitmap, as if read from a file on disk.
			field.SetValue(Application.DocManager, new PreviewInfo("old.cvp", CyFileType.CyFileTypeDocument, image, "old"));
			try
			{
				Assert.True(new DocumentWriter().Write(doc, Path.Combine(Dir, "preview.cvp"), false));
				// Reading Width of a disposed Bitmap throws, so this shows the writer did not
				// dispose the manager's image.
				Assert.Equal(8, image.Width);
			}
			finally
			{
				// Clears the field so later saves do not pick up this preview.
				field.SetValue(Application.DocManager, null);
			}
		}
	}
}
