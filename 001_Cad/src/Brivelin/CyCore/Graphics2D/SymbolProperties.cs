using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyMath;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	/// Dialog data of a symbol.
	/// </summary>
	[Serializable]
	[ClassVersion(ClassVersion)]
	public class SymbolProperties : BaseProperties, ICyDialogPageProvider
	{
		#region Fields

		/// <summary>
		/// Width of the symbol.
		/// </summary>
		private double sx;

		/// <summary>
		/// Height of the symbol.
		/// </summary>
		private double sy;

		/// <summary>
		/// Angle of the symbol.
		/// </summary>
		private double angle;

		/// <summary>
		/// keep aspect whe scaling
		/// </summary>
		private bool keepAspectRatio;

		/// <summary>
		/// true: width is constant
		/// </summary>
		private bool keepWidth;

		/// <summary>
		/// Fill properties of the symbol.
		/// </summary>
		private HatchFillProperties fillProps;

		/// <summary>
		/// Line properties of the symbol.
		/// </summary>
		private LineProperties lineProps;

		/// <summary>
		/// the current class version
		/// </summary>
		private const int ClassVersion = 11;

		/// <summary>
		/// Kept as plain ints. CopyTo refills the destination's list element by element, so two
		/// instances never share it, while the getter hands out this live instance.
		/// </summary>
		private readonly List<int> emptyFillPropsIndizies = new List<int>();
		#endregion Fields

		#region Constructor(s)

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolProperties "/> class.
		/// </summary>
		/// <param name="baseObjectType">Type of the base object.</param>
		/// <param name="subType">Type of the sub.</param>
		/// <param name="width">The Width of the symbol.</param>
		/// <param name="height">The Height of the symbol.</param>
		public SymbolProperties(Type baseObjectType, int subType, double width, double height) : base(baseObjectType, subType)
		{
			// GetObjectData overwrites this with ClassVersion before writing, so a saved stream
			// always carries the current version.
			DataVersion = 10;
			sx = width;
			sy = height;
			angle = 0.0;
			keepAspectRatio = false;
			// A new symbol keeps its width by default. A stream older than version 1 leaves this
			// false instead.
			keepWidth = true;
			// Fill and line settings start as null. CopyTo passes a null on to the destination
			// rather than creating an empty object.
			fillProps = null;
			lineProps = null;
		}

		/// <summary>
		/// Creates a deep copy of the given <see cref="SymbolProperties" /> instance.
		/// </summary>
		/// <param name="source">The <see cref="SymbolProperties" /> object to be copied.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if <paramref name="source" /> is a null reference.</exception>
		public SymbolProperties(SymbolProperties source) : base(source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			// These empty instances send CopyTo down its CopyValuesFrom path. If the source holds
			// null, CopyTo sets them back to null.
			fillProps = new HatchFillProperties();
			lineProps = new LineProperties();
			source.CopyTo(this);
		}

		/// <summary>
		/// The special constructor is used to deserialize values.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected SymbolProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// DataVersion has already been read by the base constructor. Version 1 added the two
			// aspect flags, and version 10 added the fill, line and index data. If a read fails,
			// the later fields keep their defaults: 0, false, null, and an empty index list.
			try
			{
				sx = info.GetDouble("Width");
				sy = info.GetDouble("Height");
				angle = info.GetDouble("Angle");
				if (DataVersion >= 1)
				{
					keepAspectRatio = info.GetBoolean("KeepAspectRatio");
					keepWidth = info.GetBoolean("KeepWidth");
				}
				if (DataVersion >= 10)
				{
					fillProps = info.GetValue("fillProps", typeof(HatchFillProperties)) as HatchFillProperties;
					lineProps = info.GetValue("lineProps", typeof(LineProperties)) as LineProperties;
					emptyFillPropsIndizies = (List<int>)info.GetValue("emptyFillPropsIndizies", typeof(List<int>));
				}
			}
			catch
			{
			}
		}
		#endregion Constructor(s)

		#region Public Methods

		#region ICopyable

		/// <summary>
		/// Copies the overrride.
		/// </summary>
		/// <param name="destination">The destination.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if <paramref name="destination" /> is a null reference.</exception>
		/// <exception cref="BaseArgumentException">Thrown if <paramref name="destination" /> does not have type <see cref="SymbolProperties" />.</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			// Copying onto itself would clear the index list before iterating it, which loses
			// every entry.
			if (destination == this)
				return;

			SymbolProperties dest = destination as SymbolProperties;
			if (dest == null)
				throw new BaseArgumentException("Parameter 'destination' is not of type 'SymbolProperties'.");

			CopyTo(dest);
		}

		#endregion ICopyable

		#region IDialogPageProvider

		/// <summary>
		/// Adds the dialog pages.
		/// </summary>
		/// <param name="args">The <see cref="CyDialogPageArgs"/> instance containing the event data.</param>
		/// <returns></returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			// The page list is left unchanged here. Only handlers of these two events, fired in
			// this order with the same args, can add pages.
			AddDialogPagesEventArgs ea = new AddDialogPagesEventArgs(args);
			FireAddingDialogPages(ea);
			FireAddedDialogPages(ea);
			return true;
		}
		#endregion IDialogPageProvider
		#region ICloneable
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			return new SymbolProperties(this);
		}
		#endregion ICloneable
		#region ISerialize

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This must be set before base.GetObjectData so the base writes the version that the
			// deserialization constructor checks.
			DataVersion = ClassVersion;
			base.GetObjectData(info, context);
			info.AddValue("Width", sx);
			info.AddValue("Height", sy);
			info.AddValue("Angle", angle);
			info.AddValue("KeepAspectRatio", keepAspectRatio);
			info.AddValue("KeepWidth", keepWidth);
			info.AddValue("lineProps", lineProps);
			info.AddValue("fillProps", fillProps);
			info.AddValue("emptyFillPropsIndizies", emptyFillPropsIndizies);
		}

		#endregion ISerialize

		#endregion Public Methods

		#region Public Properties

		/// <summary>
		/// Gets or sets the <see cref="Width"/> of the symbol.
		/// </summary>
		/// <value>The <see cref="Width"/> of the symbol.</value>
		[AssignableProperty(typeof(ResourceHelper), "strWidth", AssignablePropertyType.Dimension)]
		public double Width
		{
			get { return sx; }
			set
			{
				// Near-equal values are not stored and fire no DimensionsChanged, so tiny rounding
				// differences cause no redraws.
				if (!Util.NearEqual(sx, value))
				{
					sx = value;
					FireDimensionsChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Height"/> of the symbol.
		/// </summary>
		/// <value>The <see cref="Height"/> of the symbol.</value>
		[AssignableProperty(typeof(ResourceHelper), "strHeight", AssignablePropertyType.Dimension)]
		public double Height
		{
			get { return sy; }
			set
			{
				if (!Util.NearEqual(sy, value))
				{
					sy = value;
					FireDimensionsChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Angle"/> of the symbol.
		/// </summary>
		/// <value>The <see cref="Angle"/> of the symbol.</value>
		[AssignableProperty(typeof(ResourceHelper), "strAngle", AssignablePropertyType.Dimension)]
		public double Angle
		{
			get { return angle; }
			// Unlike Width and Height, changing the angle raises no event.
			set { angle = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="keepAspectRatio "/> of the symbol.
		/// </summary>
		/// <value>The <see cref="keepAspectRatio "/> of the symbol.</value>
		[AssignableProperty(typeof(ResourceHelper), "strKeepAspectRatio", AssignablePropertyType.Dimension)]
		public bool KeepAspectRatio
		{
			get { return keepAspectRatio; }
			set { keepAspectRatio = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="keepWidth "/> of the symbol.
		/// </summary>
		/// <value>The <see cref="keepWidth "/> of the symbol.</value>
		[AssignableProperty(typeof(ResourceHelper), "strKeepWidth", AssignablePropertyType.Dimension)]
		public bool KeepWidth
		{
			get { return keepWidth; }
			set { keepWidth = value; }
		}

		/// <summary>
		/// Gets or sets the fill properties.
		/// </summary>
		/// <value>The fill properties.</value>
		[AssignableProperty(typeof(ResourceHelper), "strFillProperties", AssignablePropertyType.Dimension)]
		public HatchFillProperties FillProps
		{
			get { return fillProps; }
			set { fillProps = value; }
		}

		/// <summary>
		/// Gets or sets the line properties.
		/// </summary>
		/// <value>The line properties.</value>
		[AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.Dimension)]
		public LineProperties LineProps
		{
			get { return lineProps; }
			set { lineProps = value; }
		}

		/// <summary>
		/// This returns the live list, so callers that add or remove entries change this instance
		/// directly.
		/// </summary>
		public List<int> EmptyFillPropsIndizies { get { return emptyFillPropsIndizies; } }
		#endregion Public Properties

		/// <summary>
		/// The ratio is the width divided by the height of the bounding box of the parent symbol's
		/// objects, e.g. a 40 x 20 box gives 2.0. Returns 1.0 if there is no BSymbol parent, no
		/// objects, or an empty box. A non-empty box of height 0 gives Infinity, or NaN if the
		/// width is also 0.
		/// </summary>
		public double GetSymbolAspectRatio()
		{
			BSymbol parent = Parent as BSymbol;
			if (parent != null && parent.V2DObjects != null)
			{
				V2DBoundingBox bBox = parent.V2DObjects.GetBoundingBox();
				if (!bBox.IsEmpty)
				{
					return bBox.Width / bBox.Height;
				}
			}

			return 1.0;
		}

		/// <summary>
		/// The scale factors are relative to the objects' bounding box. With a 40 x 20 box, scaling
		/// by 0.5 and 2 gives Width 20 and Height 40. Nothing changes if there is no parent or the
		/// box is empty.
		/// </summary>
		public void ApplyScaling(double scaleX, double scaleY)
		{
			BSymbol parent = Parent as BSymbol;
			if (parent != null && parent.V2DObjects != null)
			{
				V2DBoundingBox bBox = parent.V2DObjects.GetBoundingBox();
				if (!bBox.IsEmpty)
				{
					sx = scaleX * bBox.Width;
					sy = scaleY * bBox.Height;
					// Equal scaling in both directions (within NearEqual) turns on aspect keeping,
					// and unequal scaling turns it off.
					keepAspectRatio = Util.NearEqual(scaleX, scaleY);

					// The fields were set directly, so this raises one event for both dimensions
					// instead of one per setter. The dialog refresh comes after it.
					FireDimensionsChanged();
					FireUpdateDialog(null);
				}
			}
		}

		/// <summary>
		/// <see cref="EventHandler"/> that informs about <see cref="Width"/> or <see cref="Height"/> have changed.
		/// </summary>
		public event EventHandler DimensionsChanged;

		/// <summary>
		/// Method fires <see cref="DimensionsChanged"/> event.
		/// </summary>
		protected void FireDimensionsChanged()
		{
			if (DimensionsChanged != null)
			{
				DimensionsChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Sub-objects that already exist in the destination are overwritten in place, so
		/// references held elsewhere see the new values.
		/// </summary>
		private void CopyTo(SymbolProperties destination)
		{
			destination.sx = sx;
			destination.sy = sy;
			destination.angle = angle;
			destination.keepAspectRatio = keepAspectRatio;
			destination.keepWidth = keepWidth;

			if (fillProps == null)
			{
				destination.fillProps = null;
			}
			else if (destination.fillProps == null)
			{
				destination.fillProps = new HatchFillProperties(fillProps);
			}
			else
			{
				destination.fillProps.CopyValuesFrom(fillProps);
			}

			if (lineProps == null)
			{
				destination.lineProps = null;
			}
			else if (destination.lineProps == null)
			{
				destination.lineProps = new LineProperties(lineProps);
			}
			else
			{
				destination.lineProps.CopyValuesFrom(lineProps);
			}

			// The list is cleared first so the destination ends up equal to the source rather than
			// holding both lists appended.
			destination.emptyFillPropsIndizies.Clear();
			foreach (int val in emptyFillPropsIndizies)
			{
				destination.emptyFillPropsIndizies.Add(val);
			}
		}
	}
}
