using System;
using System.Runtime.Serialization;

using Cad.CyMath;
using Cad.CyUtil;

using Infragistics.Win.Misc;
using Cad.CyGUI.Base;

namespace Cad.CyCore 
{
	/// <summary>
	/// Helper class to store world position.
	/// </summary>
	[Serializable]
	public class WorldPositionData : CyDialogData, ICyDialogPageProvider
	{
		#region constructors
		/// <summary>
		/// constructor
		/// </summary>
		public WorldPositionData() 
			: base()
		{
			// Both strings start empty, not null. TimeZone, Longitude and Latitude start at 0.
			this.city = string.Empty;
			this.country = string.Empty;
		}
		/// <summary>
		/// copy constructor
		/// </summary>
		/// <param name="source">update source</param>
        /// <exception cref="BaseArgumentNullException">, when source == null</exception>
		public WorldPositionData(WorldPositionData source)
			: base(source)
		{
			if (null == source)
			{
				throw new BaseArgumentNullException("source");
			}
            // All five position fields are copied from the source into this new instance.
            source.CopyFields(this);
		}

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public WorldPositionData(SerializationInfo info, StreamingContext context) 
		{
			// The key names must match GetObjectData. SerializationInfo throws if any key is
			// missing, so all five entries are required.
			this.city = info.GetString("City");
			this.country = info.GetString("Country");
			this.timeZone = info.GetDouble("TimeZone");
			this.longitude = info.GetDouble("Longitude");
			this.latitude = info.GetDouble("Latitude");
		}
		#endregion
		#region properties
		/// <summary>
		/// City.
		/// </summary>
		public string City 
		{
			get 
			{
				return city;
			}
			set 
			{
				city = value;
			}
		}

		/// <summary>
		/// Country.
		/// </summary>
		public string Country 
		{
			get 
			{
				return country;
			}
			set 
			{
				country = value;
			}
		}

		/// <summary>
		/// Time zone to GMT.
		/// </summary>
		public double TimeZone 
		{
			// The position page stores the selected city's offset here unchanged.
			get 
			{
				return timeZone;
			}
			set 
			{
				timeZone = value;
			}
		}

		/// <summary>
		/// Longitude.
		/// </summary>
		public double Longitude 
		{
			// The position page writes this in radians, converted from degrees.
			get 
			{
				return longitude;
			}
			set 
			{
				longitude = value;
			}
		}

		/// <summary>
		/// Latitude.
		/// </summary>
		public double Latitude 
		{
			get 
			{
				return latitude;
			}
			set 
			{
				latitude = value;
			}
		}
        

        #endregion
		#region public functions

        /// <summary>
		/// copy values to destination
		/// </summary>
		/// <param name="destination">dialog data to be copied to</param>
        /// <exception cref="BaseArgumentNullException">, when destination is NULL</exception>
        public override void CopyValuesTo(CyDialogData destination)
		{
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }
			// Copying onto itself does nothing. A destination that is not a WorldPositionData is
			// ignored without error.
			if (destination == (object) this) 
			{
				return;
			}
			WorldPositionData target = destination as WorldPositionData;
			if (target == null) 
			{
				return;
			}
            CopyFields(target);
        }

        private void CopyFields(WorldPositionData destination)
        {
            destination.city = this.city;
            destination.country = this.country;
            destination.timeZone = this.timeZone;
            destination.longitude = this.longitude;
            destination.latitude = this.latitude;
        }

		#endregion

        #region ICyDialogPageProvider Members

        /// <summary>
        /// The page is bound to this instance, so its edits land here. It is nested under the
        /// parent node when one is given, otherwise added at top level. Returns false only for null
        /// args.
        /// </summary>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (null == args) return false;

            Cad.CyCore.WorldPositionDialog dlgPage = new Cad.CyCore.WorldPositionDialog();
            dlgPage.SetDataReference(this);
            dlgPage.ListImage = Cad.CyCore.Resources.ResourceHelper.LoadBitmap("imgWorldPositionPage");

            if (null != args.ParentPageNode)
            {
                args.ParentPageNode.PageNodes.Add(dlgPage);
            }
            else
            {
                args.PageContainer.PageNodes.Add(dlgPage);
            }

            return true;
        }

        #endregion
		#region serialization
		/// <summary>
		/// compatibility for serialization.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
            // call base class' method
            base.GetObjectData(info, context);

            // store function entities
			info.AddValue("City", this.city);
			info.AddValue("Country", this.country);
			info.AddValue("TimeZone", this.timeZone);
			info.AddValue("Longitude", this.longitude);
			info.AddValue("Latitude", this.latitude);
		}

		/// <summary>
		/// compatibility for serialization.
		/// </summary>
		public override void OnDeserialization(object sender) 
		{
            // call base class' method
            base.OnDeserialization(sender);            
		}
		#endregion
		#region ICloneable implementation

		/// <summary>
		/// create deep copy
		/// </summary>
		/// <returns>cloned dialog data</returns>
		public override object Clone() 
		{
			return new WorldPositionData(this);
		}
		#endregion
		#region privates
		private string city;
		private string country;
		private double timeZone;
		private double longitude;
		private double latitude;
		#endregion
	}
}
