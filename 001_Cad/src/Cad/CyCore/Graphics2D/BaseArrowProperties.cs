using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// Line, fill and geometry properties of an arrow.
	/// </summary>
	[Serializable]
	public class BaseArrowProperties:Filled2DProperties
	{

		/// <summary>Start point of an arrow.</summary>
		private Vector2 startPoint;

		/// <summary>Angle point of a dimension arrow characterizing the angle the dimensioned element.</summary>
		private Vector2 anglePoint;

		/// <summary>End point of an arrow</summary>
		private Vector2 endPoint;

		/// <summary>Width of an arrows arrow head.</summary>
		private double widthArrowHead = 0.2;

		/// <summary>Height of an arrows arrow head.</summary>
		private double heightArrowHead = 0.2;

		#region Constructors and Initialization
		/// <summary>
		/// Inherited constructor for initialization of an instance using a base class.
		/// </summary>
		/// <param name="baseObjectType">This is the type of the owning BaseObject type</param>
		/// <param name="subType">Is a custom appointable type number that allows differentiating child objects easily.</param>
		public BaseArrowProperties(Type baseObjectType, int subType) : base(baseObjectType, subType) 
		{
			// Defaults make a new arrow a solid white filled polygon with line width 0.1.
			DoInit();
		}
		
		/// <summary>
		/// Copy constructor to make a deep copy of another BaseArrowProperties.
		/// </summary>
		/// <param name="source">The source to be copied.</param>
		public BaseArrowProperties(BaseArrowProperties source) : base(source)
		{
			// A null source is rejected here, but base(source) has already run with it before this
			// check.
			if (source == null) {
				throw new BaseArgumentNullException("source", "Trying to initialize a 'FEPArrowProperties' object "
														+"using a null reference.");
			}
			// The copy goes from source to this through DoCopy, the same path CopyValuesTo uses.
			source.DoCopy(this);
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		public BaseArrowProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Any read failure is logged and the remaining fields keep their defaults, so an older
			// or partial stream still loads.
			try {
				// read the datamembers in order of serialization
				startPoint = (Vector2)info.GetValue("startPoint", typeof(Vector2));
				anglePoint = (Vector2)info.GetValue("anglePoint", typeof(Vector2));
				endPoint = (Vector2)info.GetValue("endPoint", typeof(Vector2));

				// Width is stored under the key "width" but the config store uses "Width"; the two
				// key sets must stay as they are for existing files and settings to load.
				Width = info.GetDouble("width");
				WidthArrowHead = info.GetDouble("widthArrowHead");
				HeightArrowHead = info.GetDouble("heightArrowHead");
			} catch (Exception ex) {
				Logging.Log(this, ex);
			}
		}
		#endregion

		/// <summary>
		/// This is used to safely copy simple property members from one object to another.
		/// </summary>
		/// <param name="destination">This is the destination.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this) {
				// No need to copy to same object.
				return;
			}
			// Only another BaseArrowProperties can receive these values; other CyDialogData types
			// throw.
			var other = destination as BaseArrowProperties;
			if (other == null) {
				throw new BaseArgumentException("Parameter 'destination' is not of type 'FEPArrowProperties'.");
			}
			DoCopy(other);
		}

		/// <summary>
		/// Used to make a deep copy from 'this' to 'target'.
		/// </summary>
		/// <param name="target">The target of the deep copying.</param>
		private void DoCopy(BaseArrowProperties target)
		{
			// Call the base class first.
			base.CopyValuesTo(target);
		
			// Points are copied into new vectors so source and copy never share mutable geometry.
			target.startPoint = new Vector2(startPoint);
			// The angle point may be null, for arrows without an angle; then the destination keeps
			// its own value.
			if (anglePoint != null) {
				target.anglePoint = new Vector2(anglePoint);
			}
			target.endPoint = new Vector2(endPoint);

			target.Width = Width;
			target.WidthArrowHead = WidthArrowHead;
			target.HeightArrowHead = HeightArrowHead;
		}

		/// <summary>
		/// Initializes default properties.
		/// </summary>
		private void DoInit()
		{
			Filled2DType = Filled2DType.Poly;
			FillProps.FillStyle = FillStyle.Solid;
			FillProps.FillColor = System.Drawing.Color.White;
			Width = 0.1;
		}

		/// <summary>
		/// Called to when serializing an object.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
		{
			// serialize the base types
			base.GetObjectData(info, context);
	
			// write in order of serialization
			info.AddValue("startPoint", startPoint);
			// anglePoint may be written as null; the serialization constructor reads it back the
			// same way.
			info.AddValue("anglePoint", anglePoint);
			info.AddValue("endPoint", endPoint);

			info.AddValue("width", Width);
			info.AddValue("widthArrowHead", WidthArrowHead);
			info.AddValue("heightArrowHead", HeightArrowHead);
		}

		/// <summary>
		/// Called when default properties are to be read from config store.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		public override bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Read definition specific properties.
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null) {
				return false;
			}

			// The fallback values match the field initialisers and DoInit, so a missing entry
			// yields the same arrow as a new one.
			Width = category.GetValue<double>("Width", 0.1);
			WidthArrowHead = category.GetValue<double>("widthArrowHead", 0.2);
			HeightArrowHead = category.GetValue<double>("heightArrowHead", 0.2);

			// Read base class specific properties.
			return base.ReadDefaults(eventArgs);
		}


		/// <summary>
		/// Called to save default properties to config store.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		public override bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Write definition specific properties.
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null) {
				return false;
			}

			category.SetValue("Width", Width);
			category.SetValue("widthArrowHead", WidthArrowHead);
			category.SetValue("heightArrowHead", HeightArrowHead);

			// Write base class specific properties.
			return base.WriteDefaults(eventArgs);
		}
		

		#region Properties
		/// <summary>
		/// Start point of an arrow.
		/// </summary>		
		public Vector2 StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		/// <summary>
		/// Angle point of a dimension arrow characterizing the angle the dimensioned element.
		/// </summary>
		public Vector2 AnglePoint
		{
			get { return anglePoint; }
			set { anglePoint = value; }
		}

		/// <summary>
		/// End point of an arrow.
		/// </summary>
		public Vector2 EndPoint
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		/// <summary>
		///  Width of the arrow head.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strArrowWidth", AssignablePropertyType.Dimension3)]
		public double WidthArrowHead
		{
			get { return widthArrowHead; }
			set { widthArrowHead = value; }
		}
		
		/// <summary>
		///  Height of the arrow head.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strArrowHeight", AssignablePropertyType.Dimension3)]
		public double HeightArrowHead
		{
			get { return heightArrowHead; }
			set { heightArrowHead = value; }
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Clone a BaseArrowProperties instance.
		/// </summary>
		/// <returns>The resulting object.</returns>
		public override object Clone()
		{
			return new BaseArrowProperties(this);
		}

		#endregion		
		
		#region IExtended2DProperties Overrides
		public override bool AddDialogPages(CyDialogPageArgs args)
		{
			// The same event args go to both events, so pages added by the first handlers are
			// visible to the second.
			AddDialogPagesEventArgs eArgs = new AddDialogPagesEventArgs(args);
			FireAddingDialogPages(eArgs);
			FireAddedDialogPages(eArgs);
			return true;
		}

		#endregion

	}
}
