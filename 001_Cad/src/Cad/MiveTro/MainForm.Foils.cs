using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Resources;
using Cad.CyGUI.Base;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	/// <summary>
	/// The views' foil commands: copying the selection onto a foil and moving it onto one (the
	/// documents' CopyToFoil and the tool key of the context menu's foil change entry), and the
	/// printing sequence of a 2D view's foils (the documents' ChangePrintingSequence).
	/// </summary>
	public partial class MainForm
	{
		/// <summary>The tool key that the context menu's foil change entry invokes.</summary>
		private static readonly string ChangeFoilKey = new Guid("{10B2936B-B8B9-45B0-B339-241F221F117F}").ToString();

		partial void AddFoilCommands()
		{
			handlers[ChangeFoilKey] = (view, id) => MoveSelectionToFoil(view?.Document);
			// Static handlers, taken off before they are added: each document gets them once, however many main windows there are.
			Application.DocManager.DocumentCreated -= SubscribeFoilEvents;
			Application.DocManager.DocumentCreated += SubscribeFoilEvents;
			Application.DocManager.DocumentLoaded -= SubscribeFoilEvents;
			Application.DocManager.DocumentLoaded += SubscribeFoilEvents;
		}

		private static void SubscribeFoilEvents(DocumentEventArgs e)
		{
			e.Document.CopyToFoil += (s, a) => CopySelectionToFoil((Document)s);
			e.Document.ChangePrintingSequence += (s, a) => ChangePrintingSequence(s as ViewMap2D);
		}

		/// <summary>Copies of the selected objects go onto the chosen foil, in one undo step.</summary>
		private static void CopySelectionToFoil(Document doc)
		{
			BFoil foil = ChooseFoil(doc, Strings.mnuCopySelectionToFoil);
			if (foil != null && doc.SelectedObjects.Count > 0)
				doc.Insert(new BaseObjectCollList(doc.SelectedObjects).Copy(), foil, Strings.mnuCopySelectionToFoil.TrimEnd('.'));
		}

		/// <summary>The selected objects move onto the chosen foil, in one undo step.</summary>
		private static void MoveSelectionToFoil(Document doc)
		{
			BFoil foil = doc == null ? null : ChooseFoil(doc, Strings.mnuChangeObjectFoil);
			if (foil != null)
				doc.ChangeObjectFoil(new BaseObjectCollList(doc.SelectedObjects), foil, true);
		}

		/// <summary>The foil the user picks from the document's foils and its views' own foils, or null.</summary>
		private static BFoil ChooseFoil(Document doc, string title)
		{
			FoilSelectionList foils = doc.GetFoilSelectionList(true);
			ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			for (int i = 0; i < foils.Count; i++)
				list.Items.Add(FoilName(foils.GetFoil(i)));
			using (CyDialog dialog = new CyDialog { Text = title.TrimEnd('.'), ClientSize = new Size(300, 160) })
			{
				dialog.Controls.Add(list);
				return dialog.ShowDialog(Application.MDIWindow) == DialogResult.OK && list.SelectedIndex >= 0 ? foils.GetFoil(list.SelectedIndex) : null;
			}
		}

		/// <summary>A view's own foil is named as the View menu lists its window: number and title.</summary>
		private static string FoilName(BFoil foil)
		{
			Form view = (foil as BView)?.View as Form;
			return view?.MdiParent == null ? foil.NameExtended : (Array.IndexOf(view.MdiParent.MdiChildren, view) + 1) + " " + view.Text;
		}

		/// <summary>
		/// Orders the foils that the view shows (the document's, its own, not other views') and sets
		/// whether the view draws by that order: the first on top.
		/// </summary>
		private static void ChangePrintingSequence(ViewMap2D map)
		{
			if (map == null)
				return;
			ViewMan2D viewMan = map.ViewMan2D;
			List<BFoil> sequence = viewMan.PrintFoilSequence ?? new List<BFoil>();
			List<BFoil> foils = map.View.Document.DocumentGroup.BaseObjectList.OfType<BFoil>()
				.Where(f => !(f is BView) || f == map.ViewFoil)
				.OrderBy(f => sequence.Contains(f) ? sequence.IndexOf(f) : sequence.Count).ToList();
			ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			list.Items.AddRange(foils.Select(FoilName).ToArray());
			CheckBox use = new CheckBox { Text = Strings.strPrintSequence, Checked = viewMan.UsePrintingSequence, Dock = DockStyle.Bottom };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 40 };
			buttons.Controls.Add(MoveButton("\u25B2", list, foils, -1));
			buttons.Controls.Add(MoveButton("\u25BC", list, foils, 1));
			using (CyDialog dialog = new CyDialog { Text = Strings.strPrintSequence, ClientSize = new Size(300, 200) })
			{
				dialog.Controls.AddRange(new Control[] { list, buttons, use });
				if (dialog.ShowDialog(Application.MDIWindow) != DialogResult.OK)
					return;
			}
			viewMan.PrintFoilSequence = foils;
			viewMan.UsePrintingSequence = use.Checked;
			map.UpdateView(ViewUpdateReason.InvalidateView, map);
		}

		/// <summary>A button that moves the list's selected foil by step places.</summary>
		private static Button MoveButton(string text, ListBox list, List<BFoil> foils, int step)
		{
			Button button = new Button { Text = text, Width = 30 };
			button.Click += (s, e) =>
			{
				int from = list.SelectedIndex, to = from + step;
				if (from < 0 || to < 0 || to >= foils.Count)
					return;
				BFoil foil = foils[from];
				foils.RemoveAt(from);
				foils.Insert(to, foil);
				object item = list.Items[from];
				list.Items.RemoveAt(from);
				list.Items.Insert(to, item);
				list.SelectedIndex = to;
			};
			return button;
		}
	}
}
