using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// The stored state of a window: bounds, window state and visibility.
	/// </summary>
	[Serializable]
	public class CyFormProps
	{
		public Rectangle Bounds { get; set; }
		public FormWindowState WindowState { get; set; }
		public bool Visible { get; set; } = true;

		/// <summary>Reads the state of form.</summary>
		public void ReadFrom(Form form)
		{
			WindowState = form.WindowState;
			Bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			Visible = form.Visible;
		}

		/// <summary>Gives form this state.</summary>
		public void ApplyTo(Form form)
		{
			if (!Bounds.IsEmpty)
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = Bounds;
			}
			form.WindowState = WindowState;
		}
	}

	/// <summary>
	/// A window whose state is kept in a CyFormProps.
	/// </summary>
	public interface ICyPersistFormProps
	{
		CyFormProps FormProps { get; }
	}
}

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Keeps a form's position in the configuration: restored when the form loads (kept within
	/// the given bounds), stored when it closes.
	/// </summary>
	public class CyPersistFormProps : ICyPersistFormProps
	{
		/// <summary>What is kept.</summary>
		public enum PersistType
		{
			PersistPos
		}

		private readonly Form form;
		private readonly Rectangle bounds;
		private readonly bool keepInBounds;
		private readonly Cad.CyUtil.Configuration.CyConfigCategory category;

		/// <summary>Keeps form's position in config (the user's configuration when null) under name.</summary>
		public CyPersistFormProps(Form form, PersistType type, Cad.CyUtil.Configuration.CyConfig config, Rectangle bounds, bool keepInBounds, string name)
		{
			this.form = form;
			this.bounds = bounds;
			this.keepInBounds = keepInBounds;
			category = (config ?? Cad.CyUtil.GlobalConfig.UserConfig).Categories["FormProps\\" + name, true];
			form.Load += delegate { Restore(); };
			form.FormClosing += delegate { Store(); };
		}

		/// <summary>The current state of the form.</summary>
		public CyFormProps FormProps
		{
			get
			{
				CyFormProps props = new CyFormProps();
				props.ReadFrom(form);
				return props;
			}
		}

		private void Restore()
		{
			int x = category.GetValue("X", int.MinValue), y = category.GetValue("Y", int.MinValue);
			if (x == int.MinValue || y == int.MinValue)
			{
				return;
			}
			Point p = new Point(x, y);
			if (keepInBounds && !bounds.IsEmpty)
			{
				p.X = Math.Max(bounds.Left, Math.Min(bounds.Right - form.Width, p.X));
				p.Y = Math.Max(bounds.Top, Math.Min(bounds.Bottom - form.Height, p.Y));
			}
			form.StartPosition = FormStartPosition.Manual;
			form.Location = p;
		}

		private void Store()
		{
			Point p = form.WindowState == FormWindowState.Normal ? form.Location : form.RestoreBounds.Location;
			category.SetValue("X", p.X);
			category.SetValue("Y", p.Y);
			category.Configuration.PersistChanges();
		}
	}
}
