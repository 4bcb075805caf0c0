/*
 * Holds the walkthrough navigation settings for the 3D view: movement and rotation speeds, a
 * speed-up factor, rotation sensitivity, elevation per pixel, initial eye height and four movement
 * key codes. The same ten fields travel along four paths. The constructors give them defaults or
 * copy them. GetObjectData and the serialization constructor write and read them. ReadDefaults and
 * WriteDefaults exchange them with a configuration category. CopyValuesTo copies them to another
 * instance. Each path uses the same string keys, so a new field must be added to every one of
 * them. AddDialogPages attaches a WalkthroughSettingsPage bound to this instance.
 */
using System;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Serialization;

using Cad.CyGUI.Base;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
	[Serializable]
	[ClassVersion( WalkthroughSettings.c_dataVersion )]
	public class WalkthroughSettings
		:BaseProperties,
			ICyDialogPageProvider,
			ICyDialogDefaultsProvider
	{
		/// <summary>
		/// Each field has a matching c_ constant, which is used as its value whenever no stored
		/// value is read.
		/// </summary>
		private double m_movementSpeed;
		private double m_rotationSpeed;
		private double m_shiftSpeedupFactor;
		private double m_rotationSensitivity;
		private double m_elevationPerPixel;
		private double m_initialEyeHeight;
		private int m_moveLeftKey;
		private int m_moveRightKey;
		private int m_moveForwardKey;
		private int m_moveBackKey;

		/// <summary>
		/// Written into DataVersion on every save. The deserializing constructor reads the key
		/// bindings only when DataVersion is 11 or more, so this must be at least 11 for saved key
		/// bindings to be read back.
		/// </summary>
		private const int c_dataVersion = 11;
		/// <summary>
		/// These constants are used by the parameterless constructor and passed as fallbacks to
		/// both the deserialization reads and the configuration reads.
		/// </summary>
		private const double c_movementSpeed = 2.5;
		private const double c_rotationSpeed = 0.75;
		private const double c_shiftSpeedupFactor = 3.0;
		private const double c_rotationSensitivity = 1.0;
		private const double c_elevationPerPixel = 0.1;
		private const double c_initialEyeHeight = 1.7;
		private const int c_moveLeftKey = 37;
		private const int c_moveRightKey = 39;
		private const int c_moveForwardKey = 38;
		private const int c_moveBackKey = 40;

		/// <summary>
		/// Stamps the current data version and sets every field to its default constant.
		/// </summary>
		public WalkthroughSettings()
			:base( typeof( BView3D ), 0 )
		{
			DataVersion=c_dataVersion;
			m_movementSpeed=c_movementSpeed;
			m_rotationSpeed=c_rotationSpeed;
			m_shiftSpeedupFactor=c_shiftSpeedupFactor;
			m_rotationSensitivity=c_rotationSensitivity;
			m_elevationPerPixel=c_elevationPerPixel;
			m_initialEyeHeight=c_initialEyeHeight;
			m_moveLeftKey=c_moveLeftKey;
			m_moveRightKey=c_moveRightKey;
			m_moveForwardKey=c_moveForwardKey;
			m_moveBackKey=c_moveBackKey;
		}

		/// <summary>
		/// The base constructor copies the base state first; then the ten fields are copied.
		/// Because the argument is typed WalkthroughSettings, the private CopyValuesTo overload is
		/// the one chosen.
		/// </summary>
		public WalkthroughSettings( WalkthroughSettings source )
			:base( source )
		{
			source.CopyValuesTo( this );
		}

		/// <summary>
		/// Each read passes the matching default constant. The four key codes depend on the
		/// DataVersion value present once the base constructor has run.
		/// </summary>
		protected WalkthroughSettings( SerializationInfo info, StreamingContext context )
			:base( info, context )
		{
			m_movementSpeed=Util.Deserialize( info, "movementSpeed", c_movementSpeed );
			m_rotationSpeed=Util.Deserialize( info, "rotationSpeed", c_rotationSpeed );
			m_shiftSpeedupFactor=Util.Deserialize( info, "shiftSpeedupFactor", c_shiftSpeedupFactor );
			m_rotationSensitivity=Util.Deserialize( info, "rotationSensitivity", c_rotationSensitivity );
			m_elevationPerPixel=Util.Deserialize( info, "elevationPerPixel", c_elevationPerPixel );
			m_initialEyeHeight=Util.Deserialize( info, "initialEyeHeight", c_initialEyeHeight );
			try
			{
				// Below version 11 the key entries are not read at all, and the default constants
				// are used instead.
				if( DataVersion>=11 )
				{
					m_moveLeftKey=Util.Deserialize( info, "moveLeftKey", c_moveLeftKey );
					m_moveRightKey=Util.Deserialize( info, "moveRightKey", c_moveRightKey );
					m_moveForwardKey=Util.Deserialize( info, "moveForwardKey", c_moveForwardKey );
					m_moveBackKey=Util.Deserialize( info, "moveBackKey", c_moveBackKey );
				}
				else
				{
					m_moveLeftKey=c_moveLeftKey;
					m_moveRightKey=c_moveRightKey;
					m_moveForwardKey=c_moveForwardKey;
					m_moveBackKey=c_moveBackKey;
				}
			}
			catch( Exception exc )
			{
				Logging.Log( this, exc );
			}
		}

		public double MovementSpeed
		{
			get
			{
				return m_movementSpeed;
			}
			set
			{
				m_movementSpeed=value;
			}
		}

		public double RotationSpeed
		{
			get
			{
				return m_rotationSpeed;
			}
			set
			{
				m_rotationSpeed=value;
			}
		}

		public double ShiftSpeedupFactor
		{
			get
			{
				return m_shiftSpeedupFactor;
			}
			set
			{
				m_shiftSpeedupFactor=value;
			}
		}

		public double RotationSensitivity
		{
			get
			{
				return m_rotationSensitivity;
			}
			set
			{
				m_rotationSensitivity=value;
			}
		}

		public double ElevationPerPixel
		{
			get
			{
				return m_elevationPerPixel;
			}
			set
			{
				m_elevationPerPixel=value;
			}
		}

		public double InitialEyeHeight
		{
			get
			{
				return m_initialEyeHeight;
			}
			set
			{
				m_initialEyeHeight=value;
			}
		}

		public int MoveLeftKey
		{
			get
			{
				return m_moveLeftKey;
			}
			set
			{
				m_moveLeftKey=value;
			}
		}

		public int MoveRightKey
		{
			get
			{
				return m_moveRightKey;
			}
			set
			{
				m_moveRightKey=value;
			}
		}

		public int MoveForwardKey
		{
			get
			{
				return m_moveForwardKey;
			}
			set
			{
				m_moveForwardKey=value;
			}
		}

		public int MoveBackKey
		{
			get
			{
				return m_moveBackKey;
			}
			set
			{
				m_moveBackKey=value;
			}
		}

		/// <summary>
		/// Throws on null. Does nothing when the destination is this instance or is not a
		/// WalkthroughSettings. Otherwise only the ten walkthrough fields are copied.
		/// </summary>
		public override void CopyValuesTo( CyDialogData destination )
		{
			if( destination==null )
			{
				throw new BaseArgumentNullException( "destination" );
			}

			if( destination==this )
			{
				return;
			}

			WalkthroughSettings dest=destination as WalkthroughSettings;
			if( dest==null )
			{
				return;
			}

			// dest is typed WalkthroughSettings, so this call binds to the private overload and
			// does not recurse into this method.
			CopyValuesTo( dest );
		}

		/// <summary>
		/// Returns false only when args is null. The new page is nested under ParentPageNode when
		/// one is given; otherwise it is added at the top level of the page container.
		/// </summary>
		public bool AddDialogPages( CyDialogPageArgs args )
		{
			if( args==null )
			{
				return false;
			}

			WalkthroughSettingsPage newPage = new WalkthroughSettingsPage();
			newPage.SetDataReference( this );
			newPage.ListImage=ResourceHelper.LoadBitmap( "imgWalkthroughSettingsPage" );
			newPage.TreeImage=null;

			if( args.ParentPageNode!=null )
			{
				args.ParentPageNode.PageNodes.Add( newPage );
			}
			else
			{
				args.PageContainer.PageNodes.Add( newPage );
			}

			return true;
		}

		/// <summary>
		/// Returns false and leaves every field unchanged when there is no category. Otherwise each
		/// field is overwritten, with its default constant passed as the fallback.
		/// </summary>
		public bool ReadDefaults( CyDialogDefaultsEventArgs eventArgs )
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if( category==null )
			{
				return false;
			}

			m_movementSpeed=category.GetValue( "movementSpeed", c_movementSpeed );
			m_rotationSpeed=category.GetValue( "rotationSpeed", c_rotationSpeed );
			m_shiftSpeedupFactor=category.GetValue( "shiftSpeedupFactor", c_shiftSpeedupFactor );
			m_rotationSensitivity=category.GetValue( "rotationSensitivity", c_rotationSensitivity );
			m_elevationPerPixel=category.GetValue( "elevationPerPixel", c_elevationPerPixel );
			m_initialEyeHeight=category.GetValue( "initialEyeHeight", c_initialEyeHeight );
			m_moveLeftKey=category.GetValue( "moveLeftKey", c_moveLeftKey );
			m_moveRightKey=category.GetValue( "moveRightKey", c_moveRightKey );
			m_moveForwardKey=category.GetValue( "moveForwardKey", c_moveForwardKey );
			m_moveBackKey=category.GetValue( "moveBackKey", c_moveBackKey );
			return true;
		}

		/// <summary>
		/// Writes the same keys that ReadDefaults reads. The result is whatever PersistChanges
		/// reports.
		/// </summary>
		public bool WriteDefaults( CyDialogDefaultsEventArgs eventArgs )
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if( category==null )
			{
				return false;
			}

			category.SetValue( "movementSpeed", m_movementSpeed );
			category.SetValue( "rotationSpeed", m_rotationSpeed );
			category.SetValue( "shiftSpeedupFactor", m_shiftSpeedupFactor );
			category.SetValue( "rotationSensitivity", m_rotationSensitivity );
			category.SetValue( "elevationPerPixel", m_elevationPerPixel );
			category.SetValue( "initialEyeHeight", m_initialEyeHeight );
			category.SetValue( "moveLeftKey", m_moveLeftKey );
			category.SetValue( "moveRightKey", m_moveRightKey );
			category.SetValue( "moveForwardKey", m_moveForwardKey );
			category.SetValue( "moveBackKey", m_moveBackKey );
			return category.Configuration.PersistChanges();
		}

		/// <summary>
		/// Built through the copy constructor, so the clone gets the base state and all ten fields.
		/// </summary>
		public override object Clone()
		{
			return new WalkthroughSettings( this );
		}

		/// <summary>
		/// DataVersion is reset before the base call. An instance that was read from an older
		/// version is therefore saved as the current version, together with all four key entries.
		/// </summary>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			DataVersion=c_dataVersion;
			base.GetObjectData( info, context );
			info.AddValue( "movementSpeed", m_movementSpeed );
			info.AddValue( "rotationSpeed", m_rotationSpeed );
			info.AddValue( "shiftSpeedupFactor", m_shiftSpeedupFactor );
			info.AddValue( "rotationSensitivity", m_rotationSensitivity );
			info.AddValue( "elevationPerPixel", m_elevationPerPixel );
			info.AddValue( "initialEyeHeight", m_initialEyeHeight );
			info.AddValue( "moveLeftKey", m_moveLeftKey );
			info.AddValue( "moveRightKey", m_moveRightKey );
			info.AddValue( "moveForwardKey", m_moveForwardKey );
			info.AddValue( "moveBackKey", m_moveBackKey );
		}

		/// <summary>
		/// Has no null check; both callers pass an instance that is not null.
		/// </summary>
		private void CopyValuesTo( WalkthroughSettings destination )
		{
			destination.m_movementSpeed=this.m_movementSpeed;
			destination.m_rotationSpeed=this.m_rotationSpeed;
			destination.m_shiftSpeedupFactor=this.m_shiftSpeedupFactor;
			destination.m_rotationSensitivity=this.m_rotationSensitivity;
			destination.m_elevationPerPixel=this.m_elevationPerPixel;
			destination.m_initialEyeHeight=this.m_initialEyeHeight;
			destination.m_moveLeftKey=this.m_moveLeftKey;
			destination.m_moveRightKey=this.m_moveRightKey;
			destination.m_moveForwardKey=this.m_moveForwardKey;
			destination.m_moveBackKey=this.m_moveBackKey;
		}
	}
}
