/*
 * Holds the distance and the remember flag used by the parallel-guide distance dialog. Values move
 * between instances by copying, to and from a configuration category as saved defaults, and
 * through binary serialization under versioned keys. The dialog type and its title come from the
 * overridden properties.
 */
using System;
using System.Runtime.Serialization;

using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Guides;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Guides
{
	[Serializable]
	[ClassVersion( 3 )]
	public class GuideToolData : CyDialogData, ICyDialogDefaultsProvider
	{
		#region ctor
		public GuideToolData( )
			: base()
		{
			// Version 3 is the version that writes RememberDistance. The distance defaults to 1.0.
			DataVersion = 3;
			this.parallelDist = 1.0;
		}

		public GuideToolData( GuideToolData source )
			: base( source )
		{
			// The base constructor copies its own part first. This call then resolves to the
			// private GuideToolData overload and copies the two fields.
			source.CopyValuesTo( this );
		}

        /// <summary>
        /// Streams older than version 3 stop after the distance, leaving rememberDist false.
        /// </summary>
        public GuideToolData( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			// Version 1
			this.parallelDist = (double) info.GetValue( "ParallelDistance", typeof( double ) );

			// Version 3
			if ( DataVersion <= 2 )
				return;

			this.rememberDist = info.GetBoolean( "RememberDistance" );
		}
		#endregion ctor

		private void CopyValuesTo( GuideToolData destination )
		{
			destination.parallelDist = this.parallelDist;
			destination.rememberDist = this.rememberDist;
		}

		#region Properties
		public double ParallelDistance
		{
			get { return parallelDist; }
			set { parallelDist = value; }
		}

		public bool RememberDistance
		{
			get { return rememberDist; }
			set { rememberDist = value; }
		}

		public override Type DialogType
		{
			get { return typeof(GuideDistanceDialog); }
		}

		public override string DialogTitle
		{
			get { return ResourceHelper.GetString( "strGuideLineParallel"); }
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Throws on null or on another data type, and does nothing when copying onto itself.
		/// </summary>
		public override void CopyValuesTo( CyDialogData destination )
		{
			if ( destination == null )
				throw new BaseArgumentNullException( "destination" );

			if ( destination == this )
				return;

			GuideToolData dest = destination as GuideToolData;
			if ( dest == null )
				throw new BaseInvalidOperationException( "Copy values to object with wrong type." );

			CopyValuesTo( dest );
		}

		public bool ReadDefaults( CyDialogDefaultsEventArgs eventArgs )
		{
			// Without a category nothing changes. A missing flag keeps its current value, but a
			// missing distance resets to 1.0. The method always returns false.
			CyUtil.Configuration.CyConfigCategory cat = eventArgs.ConfigCategory;
			if ( cat != null )
			{
				CyUtil.Configuration.CyConfigOption option;
				option = cat.Options[ "RememberDistance" ];
				if ( option != null && option.Value != null )
					this.rememberDist = (bool) option.Value;

				option = cat.Options[ "ParallelDistance" ];
				if ( option != null && option.Value != null )
					this.parallelDist = (double) option.Value;
				else
					this.parallelDist = 1.0;
			}
			return false;
		}

		public bool WriteDefaults( CyDialogDefaultsEventArgs eventArgs )
		{
			// Returns false without a category; otherwise it returns the result of persisting the
			// configuration.
			CyUtil.Configuration.CyConfigCategory cat = eventArgs.ConfigCategory;
			if ( cat == null )
				return false;

			CyUtil.Configuration.CyConfigOption option;
			option = cat.Options[ "ParallelDistance", true ];
			if ( option != null )
				option.Value = this.parallelDist;

			option = cat.Options[ "RememberDistance", true ];
			if ( option != null )
				option.Value = this.rememberDist;

			return cat.Configuration.PersistChanges( );
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base data is written first, under the same keys the serialization constructor
			// reads.
			base.GetObjectData( info, context );
			// Version 1
			info.AddValue( "ParallelDistance", parallelDist );

			// Version 3
			info.AddValue( "RememberDistance", rememberDist );
		}

		public override object Clone()
		{
			return new GuideToolData( this );
		}
		#endregion Methods

		#region Fields
		private double parallelDist;
		private bool rememberDist;
		#endregion Fields
	}
}
