using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.DalraVel;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.IO;


using Cad.CyCore.V2D;


namespace Cad.CyCore.Graphics2D
{
	// Point2D Properties
	// ===========================================================
	/// <summary>
	/// Properties of a 2D point, including its marker properties.
	/// </summary>
	[Serializable]
	[ClassVersion(PROP_CLASS_VERSION)]
	public class Point2DProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		// Class constants
		// -----------------------------------------------------------
		private const int      PROP_CLASS_VERSION = 101; // After V4.0


		// Instance members
		// ===========================================================
		private readonly MarkerProperties   markerProps;
		private double             diameter;
		private PointDrawingType   drawingType;


		// Constructors, destructor
		// ===========================================================
		/// <summary>
		/// Initializes a new instance of the <see cref="Point2DProperties"/> class.
		/// </summary>
		/// <param name="baseObjectType">Type of the base object.</param>
		/// <param name="subType">The sub type.</param>
		public Point2DProperties(Type baseObjectType, int subType) : base(baseObjectType, subType) {
			this.markerProps = new MarkerProperties();

			// initialize some default values
			this.Diameter = 0.02;
			
			this.drawingType = PointDrawingType.Point;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Point2DProperties"/> class.
		/// </summary>
		/// <param name="baseObjectType">Type of the base object.</param>
		/// <param name="subType">The sub type.</param>
		/// <param name="defaultMarkerProps">The default marker props.</param>
		public Point2DProperties(Type baseObjectType, int subType, MarkerProperties defaultMarkerProps) : this(baseObjectType, subType) {
			// This constructor has already run the two-argument one, so markerProps is never null
			// here; only a null default set is skipped, leaving the fresh marker settings.
			if(this.markerProps != null && defaultMarkerProps != null)
				this.markerProps.CopyValuesFrom(defaultMarkerProps);

			// initialize some default values
			this.Diameter = 0.02;
			
			this.drawingType = PointDrawingType.Point;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Point2DProperties"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public Point2DProperties(Point2DProperties source) : base(source) {
			if(source == null)
				throw new BaseArgumentNullException("source", "Trying to initialize a 'Point2DProperties' object using a null reference.");
			// markerProps is readonly and must be created here, because CopyValuesInto copies into
			// the destination's existing marker object and does not replace it.
			this.markerProps = new MarkerProperties();

			source.CopyValuesInto(this);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Point2DProperties"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected Point2DProperties(SerializationInfo info, StreamingContext context) : base(info, context) {
			//
			// Deserialize data
			//
			try {
				// Added data beginning with PROP_DATA_VERSION 101
				if(this.DataVersion > 100) {
					// Records from data version 101 onward carry the diameter and drawing type;
					// older ones keep the drawing type at the enum default and take a diameter of
					// 0.02.
					diameter = info.GetDouble("Diameter");
					drawingType = (PointDrawingType)info.GetInt32("DrawingType");
				} 
				else {
					// Default values
					diameter = 0.02;
				}
			}
			catch(Exception) {
				// A missing or unreadable entry falls back to the 0.02 diameter, while any drawing
				// type already read stays as it is.
				diameter = 0.02;
			} 
			// The marker settings are read outside the try block, so a missing "MarkerProps" entry
			// makes deserialization fail instead of falling back.
			this.markerProps = (MarkerProperties)info.GetValue("MarkerProps", typeof(MarkerProperties));
		}

		// Handle Members
		// ===========================================================
		/// <summary>
		/// Copies the values to.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public override void CopyValuesTo(CyDialogData destination) {
			if(destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			// self-copying?
			if((object)destination == (object)this)
				return;
			Point2DProperties dest = destination as Point2DProperties;
			if(dest == null) {
				throw new BaseArgumentException("Parameter 'destination' is not of type 'Point2DProperties'.");
			}

			// Only the marker values, the diameter and the drawing type are copied; base class
			// data is not touched by this method.
			this.CopyValuesInto(dest);
		}


		// ICyDialogPageProvider members
		// -----------------------------------------------------------
		/// <summary>
		/// Adds the dialog pages.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns>
		/// Always <c>true</c>.
		/// </returns>
		public bool AddDialogPages(CyDialogPageArgs args) {
			// The same event arguments go to both notifications, so pages added by handlers of the
			// first one are visible to handlers of the second.
			AddDialogPagesEventArgs fireArgs = new AddDialogPagesEventArgs(args);
			this.FireAddingDialogPages(fireArgs);
			this.FireAddedDialogPages(fireArgs);

			return true;
		}
		

		// ICyDialogDefaultsProvider members
		/// <summary>
		/// Reads the defaults.
		/// </summary>
		/// <param name="eventArgs">Dialog defaults event related to the ongoing call.</param>
		/// <returns>
		/// 	<c>true</c> if the defaults could be read, otherwise <c>false</c>.
		/// </returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
			// Only the marker settings take part in defaults; the diameter and drawing type are
			// neither read nor written here.
			if(eventArgs.ConfigCategory == null)
				return false;

			this.markerProps.ReadDefaults(eventArgs);

			return true;
		}


		/// <summary>
		/// Writes the defaults.
		/// </summary>
		/// <param name="eventArgs">Dialog defaults event related to the ongoing call.</param>
		/// <returns>
		/// 	<c>true</c> if the defaults could be written, otherwise <c>false</c>.
		/// </returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
			if(eventArgs.ConfigCategory == null)
				return false;

			// Unlike ReadDefaults, which always reports true once a category exists, this passes
			// on the marker settings' own result.
			return this.markerProps.WriteDefaults(eventArgs);
		}


		// Overrides
		// ===========================================================
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()	{
			return new Point2DProperties(this);
		}


		/// <summary>
		/// When overridden in a derived class, populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
		/// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission.</exception>
		[SecurityPermissionAttribute(SecurityAction.Demand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// set data version
			this.DataVersion = PROP_CLASS_VERSION;
			// DataVersion is set before the base call so that the version written with the base
			// data is 101, which the deserializing constructor checks as greater than 100.
			base.GetObjectData (info, context);

			// add DataVersion dependent data here...
			info.AddValue("MarkerProps", this.markerProps);
			// The enum is stored as itself here but read back with GetInt32, which works because
			// its value converts to an int.
			info.AddValue("DrawingType", this.drawingType);
			info.AddValue("Diameter", this.diameter);  // double
		}

		// Instance properties
		// ===========================================================
	
		/// <summary>
		/// Gets the marker props.
		/// </summary>
		/// <value>The marker props.</value>
		[AssignableProperty(typeof(ResourceHelper), "strMarkerProperties", AssignablePropertyType.Pro)] 
		public MarkerProperties MarkerProps {
			get {
				return this.markerProps;
			}
		}


		/// <summary>
		/// Gets or sets the diameter.
		/// </summary>
		/// <value>The diameter.</value>
		[AssignableProperty(typeof(ResourceHelper), "strPointSize", AssignablePropertyType.Standard)] 
		public double Diameter {
			get {
				return this.diameter;
			}
			set {
				this.diameter = value;
			}
		}


		/// <summary>
		/// Gets or sets the type of the drawing.
		/// </summary>
		/// <value>The type of the drawing.</value>
		[AssignableProperty(typeof(ResourceHelper), "strPointDrawingType", AssignablePropertyType.Standard)] 
		public PointDrawingType DrawingType {
			get {
				return this.drawingType;
			}
			set {
				this.drawingType = value;
			}
		}


		// Helper members
		// ===========================================================

		/// <summary>
		/// Updates the given point props with the values of this instance
		/// </summary>
		/// <param name="destination">The destination.</param>
		private void CopyValuesInto(Point2DProperties destination) {
			// The marker settings are copied value by value into the destination's own object, so
			// afterwards the two instances do not share marker state.
			this.markerProps.CopyValuesTo(destination.MarkerProps);

			destination.diameter = this.diameter;
			destination.drawingType = this.drawingType;
		}
	}
}
