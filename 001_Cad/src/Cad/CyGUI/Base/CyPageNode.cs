using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A node of a page dialog: one page and the pages below it.
	/// </summary>
	public class CyPageNode
	{
		public CyPageNode(CyDialogPage page)
		{
			Page = page;
			PageNodes = new CyPageNodeCollection(this);
			if (page != null)
			{
				page.PageNode = this;
			}
		}

		/// <summary>The page of the node.</summary>
		public CyDialogPage Page { get; }

		/// <summary>The page of the node.</summary>
		public CyDialogPage DialogPage
		{
			get { return Page; }
		}

		/// <summary>The data the page shows.</summary>
		public CyDialogData DataObject
		{
			get { return Page?.Data; }
		}

		/// <summary>The nodes below this one.</summary>
		public CyPageNodeCollection PageNodes { get; }

		/// <summary>The node above, null at the top level.</summary>
		public CyPageNode ParentNode { get; internal set; }

		/// <summary>The container that holds the node.</summary>
		public CyDialogPageContainer DialogPageContainer { get; internal set; }

		/// <summary>The title of the page.</summary>
		public string Text
		{
			get { return Page != null ? Page.Text : string.Empty; }
			set
			{
				if (Page != null)
				{
					Page.Text = value;
				}
			}
		}
	}

	/// <summary>
	/// The nodes below a node or at the top of a container.
	/// </summary>
	public class CyPageNodeCollection : Collection<CyPageNode>
	{
		private readonly CyPageNode owner;
		private CyDialogPageContainer container;

		internal CyPageNodeCollection(CyPageNode owner)
		{
			this.owner = owner;
		}

		internal CyPageNodeCollection(CyDialogPageContainer container)
		{
			this.container = container;
		}

		/// <summary>Adds a page in a new node and returns the node.</summary>
		public CyPageNode Add(CyDialogPage page)
		{
			CyPageNode node = new CyPageNode(page);
			Add(node);
			return node;
		}

		protected override void InsertItem(int index, CyPageNode item)
		{
			item.ParentNode = owner;
			item.DialogPageContainer = owner != null ? owner.DialogPageContainer : container;
			base.InsertItem(index, item);
		}

		/// <summary>Every node of the collection and below, depth first.</summary>
		public IEnumerable<CyPageNode> AllNodes()
		{
			foreach (CyPageNode node in this)
			{
				yield return node;
				foreach (CyPageNode child in node.PageNodes.AllNodes())
				{
					yield return child;
				}
			}
		}
	}

	/// <summary>
	/// The pages of a page dialog.
	/// </summary>
	public class CyDialogPageContainer
	{
		public CyDialogPageContainer()
		{
			PageNodes = new CyPageNodeCollection(this);
		}

		/// <summary>The top level nodes.</summary>
		public CyPageNodeCollection PageNodes { get; }
	}
}
