using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A page of a page dialog or wizard: shows one CyDialogData and writes it back.
	/// </summary>
	public class CyDialogPage : UserControl, ISupportInitialize
	{
		/// <summary>Set while UpdateDialogData runs, so control events do not write back.</summary>
		protected bool updatingDialogData;
		/// <summary>Set by pages that were only built to list their size and title.</summary>
		protected bool preInitialized;
		protected Size preInitSize;
		protected string preInitText;
		private CyDialogData data;
		private bool isChecked = true;

		public event CyInitDialogEventHandler InitDialogPage;
		public event CyFinishDialogEventHandler FinishingDialogPage;
		public event CyFinishDialogEventHandler FinishedDialogPage;
		/// <summary>Raised when the user changes a value on the page.</summary>
		public event EventHandler DialogPageChanged;

		/// <summary>The data the page shows.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CyDialogData Data
		{
			get { return data; }
		}

		/// <summary>The node that holds the page in its dialog.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CyPageNode PageNode { get; internal set; }

		/// <summary>Image of the page in a list dialog.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image ListImage { get; set; }

		/// <summary>Image of the page in a tree dialog.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image TreeImage { get; set; }

		/// <summary>Whether the page's check box in the dialog is checked; a page that sets it has a check box.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				IsCheckable = true;
				if (isChecked != value)
				{
					isChecked = value;
					if (PageNode != null)
					{
						OnPageCheckedChanged(PageNode.DialogPageContainer, new CyPageSelectionEventArgs(PageNode));
					}
				}
			}
		}

		/// <summary>Whether the page set IsChecked, and so has a check box in its dialog.</summary>
		internal bool IsCheckable { get; private set; }

		/// <summary>The page's title; a pre-initialized page has the one it read from its resources.</summary>
		public override string Text
		{
			get { return preInitialized && preInitText != null ? preInitText : base.Text; }
			set { base.Text = value; }
		}

		/// <summary>Whether the page was only pre-initialized and still waits for PostInitialize.</summary>
		public bool IsPreInitialized
		{
			get { return preInitialized; }
		}

		/// <summary>Sets the data the page shows.</summary>
		public void SetDataReference(CyDialogData data)
		{
			if (this.data != null)
			{
				this.data.UpdateDialog -= OnDialogPageChangedExternal;
			}
			this.data = data;
			if (data != null)
			{
				data.UpdateDialog += OnDialogPageChangedExternal;
			}
		}

		/// <summary>Shows the data again after it was changed from outside the page.</summary>
		public virtual void OnDialogPageChangedExternal(object sender, CyUpdateDialogEventArgs e)
		{
			if (!updatingDialogData && !preInitialized)
			{
				UpdateDialogData(false);
			}
		}

		/// <summary>Called by controls while the user is changing a value.</summary>
		protected virtual void OnDialogPageChanging(object sender, EventArgs e)
		{
			OnDialogPageChanged(sender, e);
		}

		/// <summary>Called by controls when the user leaves one that may hold a changed value.</summary>
		protected virtual void OnDialogPageMayChanged(object sender, EventArgs e)
		{
			OnDialogPageChanged(sender, e);
		}

		/// <summary>Called when a value changed that no control of the page shows.</summary>
		protected virtual void OnNonVisualParamChanged(object sender, EventArgs e)
		{
			DialogPageChanged?.Invoke(this, e ?? EventArgs.Empty);
		}

		/// <summary>Builds what a pre-initialized page left out; the dialog calls it before showing the page.</summary>
		public virtual void PostInitialize()
		{
			if (preInitialized)
			{
				preInitialized = false;
				if (!preInitSize.IsEmpty)
				{
					Size = preInitSize;
				}
				if (preInitText != null)
				{
					Text = preInitText;
				}
			}
		}

		/// <summary>Fills the controls from the data (false) or writes them to the data (true).</summary>
		protected virtual UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			return UpdateDialogDataResult.None;
		}

		/// <summary>Lets the dialog run UpdateDialogData.</summary>
		internal UpdateDialogDataResult DoUpdateDialogData(bool updateDialogData)
		{
			return UpdateDialogData(updateDialogData);
		}

		protected virtual void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			InitDialogPage?.Invoke(sender, e);
		}

		protected virtual void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			FinishingDialogPage?.Invoke(sender, e);
		}

		protected virtual void OnFinishedDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			FinishedDialogPage?.Invoke(sender, e);
		}

		/// <summary>Called by the page's controls when the user changes a value.</summary>
		protected virtual void OnDialogPageChanged(object sender, EventArgs e)
		{
			if (!updatingDialogData)
			{
				DialogPageChanged?.Invoke(this, e ?? EventArgs.Empty);
			}
		}

		/// <summary>Called when the page's check box in the dialog changes.</summary>
		public virtual void OnPageCheckedChanged(CyDialogPageContainer sender, CyPageSelectionEventArgs psea)
		{
		}

		internal void RaiseInit(object sender, CyInitDialogEventArgs e)
		{
			OnInitDialogPage(sender, e);
		}

		internal void RaiseFinishing(object sender, CyFinishDialogEventArgs e)
		{
			OnFinishingDialogPage(sender, e);
		}

		internal void RaiseFinished(object sender, CyFinishDialogEventArgs e)
		{
			OnFinishedDialogPage(sender, e);
		}

		/// <summary>Part of the designer's initialization; the control has nothing to defer.</summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// The base of the program's own dialog pages.
	/// </summary>
	public class CyUserDialogPage : CyDialogPage
	{
	}
}
