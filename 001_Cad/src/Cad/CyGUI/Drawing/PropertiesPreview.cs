using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Base;

namespace Cad.CyGUI.Drawing
{
	public delegate void PropertiesChangedEventHandler(object sender, PropertiesPreviewEventArgs e);

	/// <summary>
	/// Raised when the user changed the properties a preview shows.
	/// </summary>
	public class PropertiesPreviewEventArgs : EventArgs
	{
		public PropertiesPreviewEventArgs(CyDialogData data)
		{
			Data = data;
		}

		/// <summary>The changed properties.</summary>
		public CyDialogData Data { get; }
	}

	/// <summary>
	/// A control that draws a sample of some properties; clicking it lets the user edit them.
	/// </summary>
	public class PropertiesPreview : UserControl
	{
		/// <summary>The properties shown.</summary>
		protected CyDialogData data;

		/// <summary>Raised after the user changed the properties.</summary>
		public event PropertiesChangedEventHandler PropertiesChanged;

		public PropertiesPreview()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			BorderStyle = BorderStyle.FixedSingle;
		}

		protected virtual void OnPropertiesChanged(PropertiesPreviewEventArgs e)
		{
			PropertiesChanged?.Invoke(this, e);
		}

		/// <summary>Edits data in dialog; on OK raises PropertiesChanged.</summary>
		protected void EditProperties(CyDialog dialog)
		{
			if (data == null)
			{
				return;
			}
			using (dialog)
			{
				if (dialog.ShowDialog(FindForm(), data) == DialogResult.OK)
				{
					Invalidate();
					OnPropertiesChanged(new PropertiesPreviewEventArgs(data));
				}
			}
		}
	}

	/// <summary>
	/// Shows a sample line of a LineProperties; a click edits it.
	/// </summary>
	public class LinePropertiesPreview : PropertiesPreview
	{
		/// <summary>The line properties shown and edited in place.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LineProperties LineProperties
		{
			get { return data as LineProperties; }
			set
			{
				data = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			LineProperties props = LineProperties;
			if (props != null)
			{
				using (Pen pen = props.GetPen(e.Graphics, Math.Max(1f, props.Width / 25.4f * e.Graphics.DpiX), Enabled ? props.LineColor : SystemColors.GrayText))
				{
					int y = ClientSize.Height / 2;
					e.Graphics.DrawLine(pen, 4, y, ClientSize.Width - 4, y);
				}
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			EditProperties(new LinePropertiesDialog());
		}
	}

	/// <summary>
	/// Shows a sample area of a FillProperties; a click edits it.
	/// </summary>
	public class SimpleFillPropertiesPreview : PropertiesPreview
	{
		/// <summary>The fill properties shown and edited in place.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FillProperties FillProperties
		{
			get { return data as FillProperties; }
			set
			{
				data = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			FillProperties props = FillProperties;
			if (props != null)
			{
				using (Brush brush = props.CreateBrush(ClientRectangle))
				{
					if (brush != null)
					{
						if (props.IsTransformableBrush(brush))
						{
							props.TransformBrush(brush, ClientRectangle);
						}
						e.Graphics.FillRectangle(brush, ClientRectangle);
					}
				}
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			EditProperties(new FillPropertiesDialog());
		}
	}
}
