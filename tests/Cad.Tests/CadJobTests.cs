/*
 * Holds the fixtures all CadJobTests parts share, and the tests for documents, undo, saving,
 * transforms, selection, units, reports and plug-ins. The static constructor runs before any test.
 * It writes the box object file, installs a Fake main form whose CreateView builds a view through
 * View and records the foil in viewedFoil, then initializes the static Application. Fake answers
 * interface calls through a RealProxy, so an interface can stand in without an implementation.
 * Doc, Line and Box build the objects most tests start from. WithMDIParent swaps Application's
 * main window for the length of one job.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Export;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Measurement;
using Cad.CyCore.Serialization;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyVisu.Public;
using Cad.DalraVel;
using Cad.MiveTro.Graphics2D;
using Cad.MiveTro.Measurement;
using Cad.MiveTro.PlugIn;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Answers each call of an interface with what answer gives, else null or a default value: the main form's place in the tests.</summary>
	public class Fake : RealProxy
	{
		/// <summary>
		/// May be null, in which case every call gets the default answer.
		/// </summary>
		private readonly Func<IMethodCallMessage, object> answer;
		private Fake(Type type, Func<IMethodCallMessage, object> answer) : base(type) { this.answer = answer; }

		/// <summary>
		/// The transparent proxy implements T and routes every call on it to Invoke below.
		/// </summary>
		public static T Of<T>(Func<IMethodCallMessage, object> answer = null) { return (T)new Fake(typeof(T), answer).GetTransparentProxy(); }

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			// For a void method this is typeof(void).
			Type type = ((MethodInfo)call.MethodBase).ReturnType;
			// A null from answer falls back to a default value. A value type gets a new zero
			// instance, so an int is 0 and a bool false, while reference types and void get null.
			object result = answer?.Invoke(call) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
			// No out or ref arguments are returned.
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}

	/// <summary>An article of the parts list: the program holds no concrete one.</summary>
	public class Article : BaseArticle
	{
		public Article(string number, double price, double unitAmount) { articleNumber = number; articleName = "Art " + number; this.price = price; this.unitAmount = unitAmount; }
		public override object Clone() { return MemberwiseClone(); }
	}

	/// <summary>The program's jobs headless: one class, since they share the static Application.</summary>
	public partial class CadJobTests
	{
		/// <summary>
		/// A Guid in the folder name gives each test run its own folder.
		/// </summary>
		private static readonly string Dir = Path.Combine(Path.GetTempPath(), "cadjobs-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Set each time the fake main form's CreateView runs, and read by the new document test.
		/// </summary>
		private static BFoil viewedFoil;

		static CadJobTests()
		{
			// An object file for 3D objects, and a main form whose views hold a view foil.
			Directory.CreateDirectory(Dir);
			// Box.cyg is the object file that Box and MeasuredBox load.
			SceneManager.WriteSceneNode(SceneManager.CreateSceneNode("BoxNode"), Path.Combine(Dir, "Box.cyg"));
			// CreateView's first argument is the document and its third the foil. The assignment
			// inside the call records the foil for viewedFoil.
			Application.MDIParent = Fake.Of<IMDIParent>(c => c.MethodName == "CreateView" ? View((Document)c.Args[0], viewedFoil = (BFoil)c.Args[2]) : null);
			Application.Initialize();
		}

		private static IView View(Document doc, BFoil activeFoil)
		{
			IView view = null;
			// Set to null first because the map's lambda captures foil, and C# requires a captured
			// local to be definitely assigned. The lambda reads it only when called, so it sees
			// the BView2D assigned below.
			BView foil = null;
			IViewMap map = Fake.Of<IViewMap>(c => c.MethodName == "get_ViewFoil" ? foil : null);
			view = Fake.Of<IView>(c => c.MethodName == "get_ViewMap" ? map : c.MethodName == "get_Document" ? doc : null);
			// The view foil needs the view, so it is made last, after map and view exist.
			foil = new BView2D(view, doc, "View", new WorkingPlane("View"));
			return view;
		}

		/// <summary>Runs job with parent as the main window in place of the fake (Application takes its main window once, so the field is swapped).</summary>
		private static void WithMDIParent(IMDIParent parent, Action job)
		{
			// The field is found by name, so renaming it in Application breaks this helper.
			FieldInfo field = typeof(Application).GetField("g_MDIParent", BindingFlags.Static | BindingFlags.NonPublic);
			object fake = field.GetValue(null);
			field.SetValue(null, parent);
			try
			{
				job();
			}
			finally
			{
				// The previous main window is restored even if job throws.
				field.SetValue(null, fake);
			}
		}

		private static (Document, BFoil) Doc()
		{
			Document doc = new Document();
			BFoil foil = new BFoil(doc, "Foil", new WorkingPlane("Foil"));
			doc.AddFoil(foil, true);
			// The move and rotate test undoes steps on a document made here, so its undo manager
			// is activated.
			doc.DocUndoManager.Activate();
			return (doc, foil);
		}

		private static BaseLine Line(Document doc, double x1, double y1, double x2, double y2)
		{
			return new BaseLine(doc, false, new Vector3(x1, y1, 0), new Vector3(x2, y2, 0), new Line2DProperties(typeof(BaseLine), 0), true);
		}

		private static BMeshObject Box(Document doc)
		{
			return new BMeshObject(doc, Path.Combine(Dir, "Box.cyg"));
		}

		private static void Near(Vector3 expected, Vector3 actual)
		{
			// Passes when the distance between the two vectors is below 1e-9.
			Assert.True((expected - actual).Length < 1e-9, $"expected {expected}, got {actual}");
		}

		[Fact]
		public void NewDocumentSetsUpFoilsAndUndoRedoRestoresInserts()
		{
			Application.DocManager.NewDocument();
			// The new document is the last one in DocList.
			Document doc = (Document)Application.DocList[Application.DocList.Count - 1];
			BFoil[] foils = doc.DocumentGroup.BaseObjectList.Cast<BFoil>().ToArray();
			BFoil internalFoil = foils.OfType<BFoilInternal>().Single();
			Assert.Contains(internalFoil.BaseObjectList.Cast<object>(), o => o is BGridRectangular);
			Assert.Contains(internalFoil.BaseObjectList.Cast<object>(), o => o is BOrigin);
			Assert.IsType<BNorthArrow>(foils.OfType<BFoilShell>().Single().BaseObjectList[0]);
			// viewedFoil was recorded when NewDocument opened its view through the fake
			// CreateView.
			Assert.True(viewedFoil.IsSelectable && foils.Contains(viewedFoil));

			object[] before = viewedFoil.BaseObjectList.Cast<object>().ToArray();
			BaseLine line = Line(doc, 0, 0, 3, 4);
			BMeshObject box = Box(doc);
			doc.Insert(line, viewedFoil);
			doc.Insert(box, viewedFoil);
			// Undo removes the last insert, the box, first.
			doc.DocUndoManager.Undo();
			Assert.Equal(before.Append(line), viewedFoil.BaseObjectList.Cast<object>());
			doc.DocUndoManager.Undo();
			Assert.Equal(before, viewedFoil.BaseObjectList.Cast<object>());
			doc.DocUndoManager.Redo();
			doc.DocUndoManager.Redo();
			// Two redos put back both inserts in their order.
			Assert.Equal(before.Append(line).Append(box), viewedFoil.BaseObjectList.Cast<object>());
			Assert.True(doc.IsModified);
		}

		[Fact]
		public void SavedDocumentLoadsBackWithEqualObjectsAndForeignFilesAreRefused()
		{
			(Document doc, BFoil foil) = Doc();
			BaseLine line = Line(doc, 1, 2, 4, 6);
			BMeshObject box = Box(doc);
			doc.Insert(line, foil);
			doc.Insert(box, foil);
			// The box is moved 5 along x before saving, so its loaded origin shows that the move
			// was kept.
			doc.MoveObject(box, new Vector3(5, 0, 0), false);
			string file = Path.Combine(Dir, "doc.cvp");
			Assert.True(new DocumentWriter().Write(doc, file, false));

			DocumentLoader loader = new DocumentLoader();
			Document loaded = loader.Load(file, new EventHandlerList());
			// On failure the message lists the loader's exceptions.
			Assert.True(loaded != null, string.Join("\n", loader.BugStack.Exceptions.Cast<object>()));
			Assert.Equal(doc.DocumentGuid, loaded.DocumentGuid);
			BFoil loadedFoil = loaded.DocumentGroup.BaseObjectList.Cast<BFoil>().Single(f => f.ObjectGuid == foil.ObjectGuid);
			BaseLine line2 = loadedFoil.BaseObjectList.OfType<BaseLine>().Single();
			Near(line.StartPoint, line2.StartPoint);
			Near(line.EndPoint, line2.EndPoint);
			BMeshObject box2 = loadedFoil.BaseObjectList.OfType<BMeshObject>().Single();
			Assert.Equal(box.ObjectGuid, box2.ObjectGuid);
			Near(box.Transformation.Matrix.Origin, box2.Transformation.Matrix.Origin);
			Assert.Equal(box.Props.ObjectName, box2.Props.ObjectName);

			// A text file is not a document: Load returns null and the loader marks the process
			// aborted.
			File.WriteAllText(file, "no chunks");
			Assert.Null(loader.Load(file, new EventHandlerList()));
			Assert.True(loader.BugStack.ProcessAborted && loader.BugStack.Exceptions.Count > 0);
		}

		[Fact]
		public void MoveAndRotateTransformObjectsAndUndoRestoresThem()
		{
			(Document doc, BFoil foil) = Doc();
			BaseLine a = Line(doc, 0, 0, 2, 0);
			BaseLine b = Line(doc, 0, 1, 2, 1);
			doc.Insert(a, foil);
			doc.Insert(b, foil);
			// As the move tool does: one translation per object.
			doc.MoveObjects(new BaseObjectCollList { a, b }, new Vector3List { new Vector3(1, 1, 0), new Vector3(0, 2, 0) }, true);
			Near(new Vector3(1, 1, 0), a.StartPoint);
			Near(new Vector3(0, 3, 0), b.StartPoint);
			// A half turn about (2,1) maps p to 2·(2,1) − p. The start (1,1) goes to (3,1) and the
			// end (3,1) to (1,1).
			doc.RotateObject(a, new Vector3(2, 1, 0), Vector3.unitZ, Math.PI, true);
			Near(new Vector3(3, 1, 0), a.StartPoint);
			Near(new Vector3(1, 1, 0), a.EndPoint);
			doc.DocUndoManager.Undo();
			Near(new Vector3(1, 1, 0), a.StartPoint);
			// A single undo takes back the move of both lines.
			doc.DocUndoManager.Undo();
			Near(new Vector3(0, 0, 0), a.StartPoint);
			Near(new Vector3(0, 1, 0), b.StartPoint);
		}

		[Fact]
		public void SelectionAddsTogglesAndTakesWholeGroups()
		{
			(Document doc, BFoil foil) = Doc();
			BaseLine a = Line(doc, 0, 0, 1, 0), b = Line(doc, 0, 1, 1, 1), c = Line(doc, 0, 2, 1, 2), d = Line(doc, 0, 3, 1, 3);
			foreach (BaseLine l in new[] { a, b, c, d })
				doc.Insert(l, foil);
			doc.SelectObject(a, true);
			// After a was selected, this call selects a again, which takes it out, and adds b, so
			// only b is left.
			doc.SelectObjects(new SelectionList { new Selection(a), new Selection(b) }, false);
			Assert.Equal(new object[] { b }, doc.SelectedObjects.Cast<object>());
			Assert.False(a.IsSelected);
			doc.GroupObjects(foil, new BaseObjectCollList { c, d }, false, Document.UndoMode.None);
			// Selecting c takes its whole group, d too, and drops the earlier b.
			doc.SelectObject(c, true);
			Assert.Contains(d, doc.SelectedObjects.Cast<object>());
			Assert.DoesNotContain(b, doc.SelectedObjects.Cast<object>());
		}

		[Fact]
		public void MeasureShowsItsLengthInTheCurrentUnit()
		{
			(Document doc, BFoil foil) = Doc();
			MeasureProperties props = new MeasureProperties(MeasureType.Single);
			// Builds a single dimension from the origin to (x, 0) and returns its automatic text.
			Func<double, string> text = x => new BMeasureLine(new BMeasure(doc, false, new Vector3(0, 0, 0), new Vector3(x, 0, 0), 0.5, true, MeasureType.Single, props), View(doc, foil), new Vector3(0, 0, 0), new Vector3(x, 0, 0), 0, props).GetAutoText(0);
			Unit length = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Length];
			try
			{
				// Metres to the centimetre, a half centimetre as a raised 5; below a metre in whole centimetres.
				Assert.Equal("1.235", text(1.234));
				Assert.Equal("455", text(0.456));
				// Description 1 gives 123.4 and description 2 gives 1234 for the same length. The
				// finally block restores description 0 for the other tests.
				length.SetPresentationDescription(1);
				Assert.Equal("123.4", text(1.234));
				length.SetPresentationDescription(2);
				Assert.Equal("1234", text(1.234));
			}
			finally
			{
				length.SetPresentationDescription(0);
			}
		}

		[Fact]
		public void PartsListExportsToAReportFile()
		{
			BasePartsList parts = new BasePartsList();
			parts.AddArticle(new Article("A1", 2.5, 2), 3);
			parts.AddArticle(new Article("A1", 2.5, 2), 2);
			parts.AddArticle(new Article("B2", 10, 1));
			// The two A1 additions end as one item of amount 3, and B2 as one of amount 1.
			Assert.Equal(new[] { 3.0, 1.0 }, parts.ItemList.Select(i => i.Amount));
			// 3 × 2.5 + 1 × 10 = 17.5.
			Assert.Equal(17.5m, parts.Sum);

			ReportData data = new ReportData { DocType = ExportType.HTML, ExportFile = Path.Combine(Dir, "parts.html"), TemplateFile = Path.Combine(Dir, "parts.lst"), LaunchApp = false };
			// The template's lines name the columns the export table gets below.
			File.WriteAllLines(data.TemplateFile, new[] { "Article", "Amount" });
			ReportWriter writer = new ReportWriter(data);
			// With no columns or rows in the export table, Write reports NoData.
			Assert.Equal(ExportError.NoData, writer.Write());
			DataTable table = writer.ExportTable;
			table.Columns.Add("Article");
			table.Columns.Add("Amount", typeof(double));
			foreach (PartsListItem item in parts.ItemList)
				table.Rows.Add(item.ArticleName, item.Amount);
			// With the columns and one row per item added, the same writer succeeds.
			Assert.Equal(ExportError.None, writer.Write());
			string html = File.ReadAllText(data.ExportFile);
			Assert.Contains("Art A1", html);
			Assert.Contains("Art B2", html);
		}

		[Fact]
		public void HostCollectsAndInitializesThePlugIn()
		{
			string plugIns = Path.Combine(Dir, "PlugIns");
			Directory.CreateDirectory(plugIns);
			// The plug-in DLL is taken from the test assembly's own folder.
			string plugIn = Path.Combine(Path.GetDirectoryName(typeof(CadJobTests).Assembly.Location), "Cad.PlugIns.SolidConstruction.Tools.dll");
			File.Copy(plugIn, Path.Combine(plugIns, Path.GetFileName(plugIn)));
			// The host looks for plug-ins in the folder set here, which holds only the copied DLL.
			GlobalConfig.AppPlugInPath = plugIns;
			DalraVelHost host = new DalraVelHost();
			host.CollectPlugIns();
			// Exactly one plug-in is collected, and it has this name.
			Assert.Equal("Solid construction tools", DalraVelHost.PlugIns.Cast<PlugInData>().Single().PlugIn.Name);
			host.InitializePlugIns();
			// After initialization the plug-in's category is registered for the path construction
			// type.
			Assert.NotNull(Application.Categories.FindCategoryByType(typeof(Cad.CyAEC.Elements.PathConstruction.BaseSolidConstructionPath)));
		}
	}
}
