using System;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyVisu.Drawing;

namespace Cad.CyCore
{
	/// <summary>
	/// Holds the parameter values that describe properties of a <see cref="BNorthArrow"/> object.
	/// Initial values for <see cref="BNorthArrow"/>s can be specified by users via settings.
	/// </summary>
	[Serializable]
	public class NorthArrowProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		//--- Constructor ---

		/// <summary>
		/// Initializes a new <see cref="NorthArrowProperties"/> object.
		/// </summary>
		public NorthArrowProperties()
			: base(typeof(BNorthArrow), (int)BaseObjectDrawStyles.None)
		{
			// initialize properties for internal reasons
			rotation = 0;
			// Placeholder value only; ReadDefaults below overwrites it whenever a configuration
			// category is available.
			position = new Vector2(-8.0, -8.0);

			// overwrite with values from configuration
			ReadDefaults(new CyDialogDefaultsEventArgs(this, false));
		}

		/// <summary>
		/// Initializes a new <see cref="NorthArrowProperties"/> object with exactly the values of another instance.
		/// </summary>
		/// <param name="source">Another instance containing the source data.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if <paramref name="source"/> is 'null'.</exception>
		public NorthArrowProperties(NorthArrowProperties source)
			: base(source)
		{
			// base(source) has already run with the argument by the time this check is reached.
			if (source == null)
				throw new BaseArgumentNullException("source", "Trying to initialize a 'NorthArrowProperties' object using a null reference.");

			// initialize properties for internal reasons
			rotation = 0;
			// Placeholder only; CopyValues overwrites it with the source's position.
			position = new Vector2(-2.0, 2.0);

			// Copies into this instance's own vectors, so both instances keep separate Vector
			// objects.
			source.CopyValues(this);
		}
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> object containing the data.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> describing the origin or destination of the serialized stream.</param>
		protected NorthArrowProperties(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// Only the keys written by GetObjectData are read; anything else is left to the base
			// class.
			System.Runtime.Serialization.SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
			while (infoEnumerator.MoveNext())
			{
				switch (infoEnumerator.Name)
				{
					case "Rotation":
						rotation = info.GetDouble(infoEnumerator.Name);
						break;
					case "Position":
						position = (Vector2)info.GetValue(infoEnumerator.Name, typeof(Vector2));
						break;
					case "Size":
						size = (Vector3)info.GetValue(infoEnumerator.Name, typeof(Vector3));
						break;
					case "Scale":
						scale = (Vector2)info.GetValue(infoEnumerator.Name, typeof(Vector2));
						break;
				}
			}
		}

		//--- Public Properities ---

		/// <summary>
		/// Gets or sets the rotation angle in radians of the object's normal direction
		/// counterclockwise in relation to the positive x-axis of the '<see cref="IView"/>' coordinate system.
		/// </summary>
		public double Rotation
		{
			get { return rotation; }
			// Values outside the normal range are wrapped by Util.NormalizeAngle, but ReadDefaults
			// and deserialization assign the field directly.
			set { rotation = Util.NormalizeAngle(value); }
		}

		/// <summary>
		/// Gets the position in Drawing Units (UU)
		/// </summary>
		/// <value>The position.</value>
		public Vector2 Position
		{
			get { return position; }
		}

		/// <summary>
		/// Gets the size of the <see cref="BNorthArrow"/> in all three dimensions when <see cref="BaseProperties.Imperial"/> is 'false', respectively 
		/// always in Drawing Units (UU).
		/// </summary>
		public Vector3 Size
		{
			get { return size; }
		}

		/// <summary>
		/// Gets or sets the <see cref="BNorthArrow"/> size scale factors.
		/// </summary>
		public Vector2 Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		//--- Public Methods ---

		/// <summary>
		/// Copies the values of this <see cref="BaseProperties"/> instance to the given <see cref="CyDialogData"/> instance.
		/// </summary>
		/// <param name="destination">The destination instance to which the values are to be copied.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if <paramref name="destination"/> is 'null'.</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			// Copying onto itself is a no-op.
			if (destination == this)
				return;

			NorthArrowProperties destinationProperties = destination as NorthArrowProperties;
			if (destinationProperties == null)
				throw new BaseArgumentException("Parameter 'destination' is not of type 'NorthArrowProperties'.");

			CopyValues(destinationProperties);
		}

		////
		//// implementation of ICyDialogPageProvider Methods
		////

		/// <summary>
		/// Calls the <see cref="CyDialog.AddingDialogPages"/> event, then the <see cref="CyDialog.AddedDialogPages"/> event.
		/// The latter refers to some predefined <see cref="ICyDialogPage"/> object(s) such as the default <see cref="NorthArrowPropertiesPage"/>.
		/// </summary>
		/// <param name="args">The current instance of the <see cref="CyDialogPageArgs"/> class.</param>
		/// <returns>'True' if successful, 'false' otherwise.</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			AddDialogPagesEventArgs addDialogPagesEventArgs = new AddDialogPagesEventArgs(args);
			FireAddingDialogPages(addDialogPagesEventArgs);
			FireAddedDialogPages(addDialogPagesEventArgs);

			return true;
		}

		////
		//// implementation of ICyDialogDefaultsProvider Methods
		////

		/// <summary>
		/// Reads <see cref="NorthArrowProperties"/> settings from the application configuration.
		/// </summary>
		/// <param name="eventArgs">The current instance of the <see cref="CyDialogDefaultsEventArgs"/> class.</param>
		/// <returns>'True' if successful, 'false' otherwise.</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configuration = eventArgs.ConfigCategory;
			if (configuration == null)
				return false;

			// Position and size are written field by field because the vector fields are readonly
			// and shared with callers of Position and Size.
			rotation = configuration.GetValue<double>("Rotation", 0);
			position.x = configuration.GetValue<double>("PositionX", -2.0);
			position.y = configuration.GetValue<double>("PositionY", 2.0);
			size.x = configuration.GetValue<double>("SizeX", 0.5);
			size.y = configuration.GetValue<double>("SizeY", 0.5);
			size.z = configuration.GetValue<double>("SizeZ", 0.5);
			return true;
		}

		/// <summary>
		/// Writes <see cref="NorthArrowProperties"/> settings to the application configuration.
		/// </summary>
		/// <param name="eventArgs">The current instance of the <see cref="CyDialogDefaultsEventArgs"/> class.</param>
		/// <returns>'True' if successful, 'false' otherwise.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configuration = eventArgs.ConfigCategory;
			if (configuration == null)
				return false;

			configuration.SetValue("Rotation", rotation);
			configuration.SetValue("PositionX", position.x);
			configuration.SetValue("PositionY", position.y);
			configuration.SetValue("SizeX", size.x);
			configuration.SetValue("SizeY", size.y);
			configuration.SetValue("SizeZ", size.z);
			// Success depends on persisting the whole configuration, not just on the values set
			// above.
			return configuration.Configuration.PersistChanges();
		}

		//--- Private Methods ---

		private void CopyValues(NorthArrowProperties destination)
		{
			destination.rotation = rotation;
			// Values are copied in place, so the destination keeps its own vector instances.
			destination.position.CopyValuesFrom(position);
			destination.size.CopyValuesFrom(size);
			destination.scale.CopyValuesFrom(scale);
		}

		public override object Clone()
		{
			return new NorthArrowProperties(this);
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Position", position);
			info.AddValue("Rotation", rotation);
			info.AddValue("Size", size);
			info.AddValue("Scale", scale);
		}

		/// <summary>
		/// Used when ever we have to convert this north arrows direction on the screen to a direction argument
		/// </summary>
		/// <param name="direction">This north arrows direction</param>
		/// <returns>The direction formatted as degrees and compass point.</returns>
		public static string GetFormattedDirection(double direction, bool northZero = false)
		{
			// The angle is rounded to whole degrees before classifying, e.g. 44.6 degrees becomes
			// 45 and falls into the north-east band.
			int degree = Util.RoundToInt(Util.RadiansToDegrees(direction));
			if (northZero)
			{
				// Each compass label covers a 45-degree band starting at the named boundary, not
				// centred on it.
				if (degree < 45)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorth;
				else if (degree < 90)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorthEast;
				else if (degree < 135)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesEast;
				else if (degree < 180)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouthEast;
				else if (degree < 225)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouth;
				else if (degree < 270)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouthWest;
				else if (degree < 315)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesWest;
				else if (degree < 360)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorthWest;
			}
			else 
			{
				// Without northZero, 0 degrees points south and 180 points north, so the labels
				// run in mirrored order.
				if (degree < 45)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouth;
				else if (degree < 90)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouthEast;
				else if (degree < 135)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesEast;
				else if (degree < 180)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorthEast;
				else if (degree < 225)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorth;
				else if (degree < 270)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesNorthWest;
				else if (degree < 315)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesWest;
				else if (degree < 360)
					return degree.ToString() + Cad.CyCore.Resources.Strings.strDegreesSouthWest;
			}
			// Reached for 360 degrees or more, and for negative angles only when northZero is
			// false, since negatives fall into the first band otherwise.
			return String.Format(Cad.CyCore.Resources.Strings.strDegrees, degree);
		}

		//--- Private Fields ---

		private double rotation;
		private readonly Vector2 position;
		private readonly Vector3 size = new Vector3(0.5, 0.5, 0.5);
		/// <summary>
		/// The third constructor argument is a value whose meaning is not evident from this code.
		/// </summary>
		private Vector2 scale = new Vector2(1.0, 1.0, 1);
	}
}
