using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyCore.Text;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore
{
	#region ViewMan

	/// <summary>
	/// Manages the views of a document and the visibility of its objects.
	/// </summary>
	[Serializable]
	public abstract class ViewMan : ViewMapCollList, ISerializable,IDeserializationCallback, ICloneable
	{	
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewMan"/> class.
		/// </summary>
		/// <param name="doc">The document.</param>
		protected ViewMan (Document doc)
		{
        
			IsUnique = true;
        
			document = doc;
			viewManGuid = System.Guid.NewGuid();

			viewVisibilities = new Visibility();
			allowedCategories = new Categories();
			lastVisibilities = new Visibility();
			this.ViewManVersion = ViewMan.DefaultViewManVersion;
            
			// For 2D view managers, helper types reporting themselves invisible for this view type
			// start with all their subtypes excluded.
			foreach ( Type type in Application.InvisibleTypes)
			{
				if ( type == typeof( VisibilityHelperObject) || type.IsSubclassOf( typeof( VisibilityHelperObject)))
				{
					VisibilityHelperObject vho = Activator.CreateInstance( type) as VisibilityHelperObject;
					if ( this is ViewMan2D && !vho.IsVisible( this.GetType()))
					{
						// An existing exclusion for the type is left as it is, so no duplicate
						// entry is added.
						VisibilitySubType vis = ( VisibilitySubType)ViewVisibilities.ExcludedSubTypes.Find( delegate( VisibilitySubType v) {return v.BaseObjectType == type;});
						if ( vis == null)
						{
							vis = new VisibilitySubType( vho.GetType(), vho.SubTypesCount);
							for ( int i = 0; i < vho.SubTypesCount; ++i )
								vis.Flags[ i] = true;
							viewVisibilities.ExcludedSubTypes.Add( vis);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewMan"/> class.
		/// </summary>
		/// <param name="source">The instance to copy.</param>
		protected ViewMan (ViewMan source)
		{
        
			IsUnique = true;

			document = source.document;
			// The copy keeps the source's GUID, so original and clone identify the same view
			// manager.
			viewManGuid = source.viewManGuid;

			// The visibility sets are cloned so that changing the copy does not alter the source.
			viewVisibilities = ( Visibility) source.viewVisibilities.Clone();
			lastVisibilities = ( Visibility) source.lastVisibilities.Clone();
            
			// Categories are not copied; the clone starts with none, which AllowInsert treats as
			// allowing every type.
			allowedCategories = new Categories();

			viewManFlags = source.viewManFlags;
			viewManVersion = source.viewManVersion;
			viewManKey = source.viewManKey;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewMan"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected ViewMan (SerializationInfo info, StreamingContext context)
		{
			
			IsUnique = true;

			try
			{
				// Entries are read by name, so missing entries leave their fields at default
				// values instead of throwing.
				SerializationInfoEnumerator enumerator = info.GetEnumerator();
				while ( enumerator.MoveNext())
				{
					switch ( enumerator.Name)
					{
						case "ViewManGuid":
							viewManGuid = ( System.Guid) enumerator.Value;
							break;
						case "ViewVisibilities":
							viewVisibilities = ( Visibility) enumerator.Value;
							break;
						case "ViewManFlags":
							viewManFlags = ( uint) enumerator.Value;
							break;
						case "ViewManKey":
							viewManKey = ( System.Guid) enumerator.Value;
							break;
					}
				}

				SerializationContext serializationContext = context.Context as SerializationContext;
				// The version entry is read only for documents loaded by DocumentLoader with file
				// version above 0.1; anything else is treated as version 0.
				if ( serializationContext != null && serializationContext.CurrentLoader is DocumentLoader && 
					( serializationContext.FileVersionLow > 1 || serializationContext.FileVersionHigh > 0))
				{
					viewManVersion = ( int) info.GetValue( "ViewManVersion", typeof( int));
				}
				else
				{
					viewManVersion = 0;
				}
			}
			catch ( Exception e)
			{
                Logging.Log( this, "Deserialzation constructor.", e, LoggingType.Error);
				// On any read failure the key is reset to empty, while fields already read keep
				// their values.
				viewManKey = System.Guid.Empty;
			}

			// Categories are not serialized, so they are always recreated empty after loading.
			if ( allowedCategories == null)
				allowedCategories = new Categories(); // not serializable
		}

		#endregion	
		
		#region Attibutes

		/// <summary>
		/// Contains the default view man version.
		/// </summary>
		private const int DefaultViewManVersion = 5;

		/// <summary>
		/// Contains the Document instance which the view 
		/// man aggregates.
		/// </summary>
		protected Document document;

		/// <summary>
		/// Contains the ViewManGuid (uniquely identifies 
		/// the instance).
		/// </summary>
		protected System.Guid viewManGuid;

		/// <summary>
		/// Contains the Visibility instance that has 
		/// definitions about which baseObjects are visible
		/// or not.
		/// </summary>
		protected Visibility viewVisibilities;

		/// <summary>
		/// Contains categories which BaseObject instances 
		/// this instance should contain.
		/// </summary>
		protected Categories allowedCategories;

		/// <summary>
		/// Contains the version of the last visibilities.
		/// </summary>
		protected Visibility lastVisibilities;

		private uint viewManFlags;
		private int viewManVersion;
		private bool isFrozen;
		private System.Guid viewManKey = System.Guid.Empty;

		#endregion

		#region Properties
        
		/// <summary>
		/// This protected version field can be used to store the version of the view manager. 
		/// As only a deserialization constructor, a serialization GetObjectData method and a copy 
		/// constructor are tought of to belonging to this field the calling of a version up method 
		/// might appear needless. But to guarantee correct version handling it is recommended that 
		/// a Upgrade methode (non virtual?!) is build up which is then called in the serialization, 
		/// the deserialization and the copy constructor as well as in each constructor of an derived 
		/// class from this class.
		/// </summary>
		/// <value>The view man version.</value>
		protected int ViewManVersion
		{
			get 
			{
				return viewManVersion;
			}
			set 
			{
				// The version only ever increases; assigning a lower value is ignored.
				if ( value > viewManVersion)
				viewManVersion = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is frozen.
		/// </summary>
		/// <value><c>true</c> if this instance is frozen; otherwise, <c>false</c>.</value>
		public bool IsFrozen
		{
			get { return isFrozen; }
		}

		/// <summary>
		/// Gets the IView instance the ViewMan belongs to.
		/// </summary>
		/// <value></value>
		public IView View 
		{
			get 
			{
				// The first view map in the list stands for the whole manager; with none, View and
				// ViewMap return null.
				if ( Count > 0)
					return this[ 0].View;
				else
					return null;
			}
		}
		/// <summary>
		/// Gets the IViewMap instance the ViewMan belongs to.
		/// </summary>
		/// <value></value>
		public IViewMap ViewMap
		{
			get 
			{
				if ( Count > 0)
					return this[ 0];
				else
					return null;
			}
		}

		/// <summary>
		/// Gest the ViewMan's key.
		/// </summary>
		/// <value></value>
		public System.Guid ViewManGuid
		{
			get { return viewManGuid;}
		}

		/// <summary>
		/// Returns the Document instance having the ViewMan instance.
		/// </summary>
		/// <value></value>
		public Document ViewManDoc
		{
			get { return document;}
			set { if ( value != null) document = value; }
		}

		/// <summary>
		/// indicates whether instance belongs to designvariation
		/// </summary>
		/// <value>The view man key.</value>
		public System.Guid	ViewManKey
		{
			get { return viewManKey; }
			set { viewManKey = value;}	
		}
		
		/// <summary>
		/// Returns the Visibility instance for this instance.
		/// </summary>
		/// <value>The view visibilities.</value>
		public Visibility ViewVisibilities
		{
			get
			{
				return viewVisibilities;
			}
		}

		/// <summary>
		/// Returns the Categories instance for this instance.
		/// </summary>
		/// <value>The allowed categories.</value>
		public Categories AllowedCategories
		{
			get 
			{
				return allowedCategories;
			}
		}

		/// <summary>
		/// This property must be implemented by derived classes.
		/// It influences the handling with selecting
		/// objects in 3D.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [prefers view specific]; otherwise, <c>false</c>.
		/// </value>
		public virtual bool PrefersViewSpecific
		{
			get { return false;}
		}
		
		#endregion
		#region Methods

		/// <summary>
		/// Handles the removal of a foil and changes 
		/// the ViewVisibilities instance if necessary.
		/// </summary>
		/// <param name="foil">Removed foil.</param>
		public virtual void VisibilityFoilRemoved( BFoil foil)
		{
			if ( foil != null && viewVisibilities != null && 
				viewVisibilities.ExcludedFoils.Contains( foil))
			{
				viewVisibilities.ExcludedFoils.Remove( foil);
			}
		}
		
		/// <summary>
		/// This methode is called whenever the ViewVisibilities instance is changed
		/// and the representations must be corrected.
		/// </summary>
		public virtual void AdjustVisibility()
		{
			// Updates are suspended during the adjustment, and re-enabled at the end only if this
			// call actually disabled them.
			bool enable = Disable( false);

			if ( lastVisibilities != null && viewVisibilities != null)
			{
				// foilsToRemove holds foils newly excluded, whose representations are removed, and
				// foilsToInsert holds foils no longer excluded, which are inserted again.
				BaseObjectCollList foilsToRemove = new BaseObjectCollList();
				BaseObjectCollList foilsToInsert = new BaseObjectCollList();
				
				foreach ( IBaseObject iFoil in viewVisibilities.ExcludedFoils)
				{
					BaseObject baseObject = ( BaseObject) iFoil;
					if ( !lastVisibilities.ExcludedFoils.Contains ( baseObject) )
						foilsToRemove.Add( baseObject);
				}

				foreach ( IBaseObject iFoil in lastVisibilities.ExcludedFoils)
				{
					BaseObject baseObject = ( BaseObject) iFoil;
					// Foils deleted from the document since the last change are skipped so no
					// representation is created for them.
					if ( !viewVisibilities.ExcludedFoils.Contains ( baseObject) && document.FindBaseObjectByGuid( baseObject.ObjectGuid) != null ) 
						foilsToInsert.Add( baseObject);
				}
				foreach ( IBaseObject baseObject in foilsToRemove)
					((BaseObject)baseObject).RemoveRepresentation( this, true);
				foreach ( IBaseObject baseObject in foilsToInsert )
				{
					BaseObject foil = ( BaseObject)baseObject;
					if ( document.FindBaseObjectByGuid ( foil.ObjectGuid) != null)
						InsertRepresentation ( foil);
				}
				
				TypeList typesToRemove = new TypeList();
				TypeList typesToInsert = new TypeList();
				TypeList neutral2 = new TypeList();
				TypeList neutral3 = new TypeList();

				foreach ( Type type in viewVisibilities.ExcludedBaseObjectTypes)
				{
					if ( !lastVisibilities.ExcludedBaseObjectTypes.Contains( type))
						typesToRemove.Add( type);
				}
				foreach ( Type type in lastVisibilities.ExcludedBaseObjectTypes)
				{
					if ( !viewVisibilities.ExcludedBaseObjectTypes.Contains( type))
						typesToInsert.Add( type);
				}

				// Help collects types whose subtype flags differ between last and current state;
				// they go into both lists, so their objects are removed and then inserted again.
				TypeList help = new TypeList( 1);
				foreach ( VisibilitySubType visType in viewVisibilities.ExcludedSubTypes)	
				{
					VisibilitySubType visTypeLast = lastVisibilities.ExcludedSubTypes.GetVisibilitySubType ( visType.BaseObjectType);
					if ( visTypeLast == null || !visTypeLast.HasEqualFlags( visType))
					{
						if ( visType.BaseObjectType.HasElementType || visType.BaseObjectType.IsSubclassOf ( typeof( VisibilityHelperObject)))
						{
							help.Add ( visType.BaseObjectType);
						}
					}
				}

				foreach ( VisibilitySubType visTypeLast in lastVisibilities.ExcludedSubTypes)	
				{
					VisibilitySubType visType = viewVisibilities.ExcludedSubTypes.GetVisibilitySubType ( visTypeLast.BaseObjectType);
					if ( visType == null || ( !visType.HasEqualFlags( visTypeLast) && !help.Contains( visTypeLast.BaseObjectType)))
					{
						help.Add ( visTypeLast.BaseObjectType);
					}
				}

				typesToRemove.AddRange( help.GetRange( 0, help.Count));
				typesToRemove.AddRange( neutral2.GetRange( 0, neutral2.Count));
				typesToInsert.AddRange( help.GetRange( 0, help.Count));
				typesToInsert.AddRange( neutral3.GetRange( 0, neutral3.Count));
				
				if ( typesToRemove.Count > 0 || typesToInsert.Count > 0)
				{
					// Per object the order matters: remove (neutral types, then newly hidden
					// ones), refresh subtypes, then insert, with neutral text types always
					// rebuilt.
					foreach ( IBaseObject baseObject in document.DocumentGroup.BaseObjectList)
					{
						BaseObject foil = ( BaseObject) baseObject;
						RemoveRepresentationsOfTypes ( neutralTypes, foil);
						RemoveRepresentationsOfTypes ( typesToRemove, foil);
						AdjustVisibilityInSubTypes ( help, foil);
						InsertRepresentationsOfTypes ( typesToInsert, foil);
						InsertRepresentationsOfTypes ( neutralTypes, foil);
					}
				}
			}
			else
			{
				// Without both visibility states there is no diff to work from, so every
				// representation is rebuilt.
				RemoveAllObjects ( true);
				InsertAllObjects();
			}
			

			// The current state is stored as the baseline for the next call's comparison.
			if ( viewVisibilities != null)
				lastVisibilities = ( Visibility)viewVisibilities.Clone();

			if (enable)
				Enable( true);

			DocumentManager docManager = Application.DocManager as DocumentManager;
			if ( docManager != null)
				docManager.FireViewVisibilityChanged( new ViewEventArgs( View));
		}

		/// <summary>
		/// Removes the representations of objects of the given types.
		/// </summary>
		/// <param name="types">The types.</param>
		/// <param name="baseObject">Base object.</param>
		private void RemoveRepresentationsOfTypes ( TypeList types, BaseObject baseObject)
		{
			if ( baseObject == null || types == null)
				return;

			foreach ( Type type in types)
			{
				if ( type != null && type.IsSubclassOf ( typeof( VisibilityHelperObject)))
					VisibilityHelperObject.SetVisibility( type, this, baseObject, false);
			}

			// Foils are walked recursively; only leaf objects are matched by exact type, not by
			// subclass.
			BFoil foil = baseObject as BFoil;
			if ( foil != null )
			{
				foreach ( IBaseObject child in foil.BaseObjectList)
				{
					BaseObject childObject = ( BaseObject) child;
					RemoveRepresentationsOfTypes ( types, childObject);
				}
			}
			else
			{
				Type type2 = baseObject.GetType();
				if ( types.Contains( type2))
					baseObject.RemoveRepresentation( this, true);
			}
		}

		/// <summary>
		/// Adjust visibility in sub types.
		/// </summary>
		/// <param name="types">The types.</param>
		/// <param name="baseObject">Base object.</param>
		private void AdjustVisibilityInSubTypes ( TypeList types, BaseObject baseObject)
		{
			// Hidden objects and their foil contents are skipped entirely.
			if ( baseObject == null || types == null || !( IsObjectVisible( baseObject)))
				return;

			BFoil foil = baseObject as BFoil;
			if ( foil != null)
			{
				foreach ( IBaseObject child in foil.BaseObjectList)
				{
					BaseObject childObject = ( BaseObject) child;
					AdjustVisibilityInSubTypes ( types, childObject);
				}
			}
			else
			{
				Type type = baseObject.GetType();
				if ( types.Contains( type))
					baseObject.UpdateRepresentation( this);
			}
		}

		/// <summary>
		/// Inserts the representations of visible objects of the given types.
		/// </summary>
		/// <param name="types">The types.</param>
		/// <param name="baseObject">Base object.</param>
		private void InsertRepresentationsOfTypes ( TypeList types, BaseObject baseObject)
		{
			if ( baseObject == null|| types == null || !( IsObjectVisible( baseObject)))
				return;

			foreach ( Type type in types)
			{
                if (type != null && type.IsSubclassOf(typeof(VisibilityHelperObject)))
                    VisibilityHelperObject.SetVisibility(type, this, baseObject, true);
			}

			BFoil foil = baseObject as BFoil;
			if ( foil != null)
			{
				foreach ( IBaseObject child in foil.BaseObjectList)
				{
					BaseObject childObject = ( BaseObject) child;
					InsertRepresentationsOfTypes ( types, childObject);
				}
			}
			else
			{
				Type type2 = baseObject.GetType();
				if ( types.Contains( type2))
					InsertRepresentation ( baseObject);
			}
		}

		/// <summary>
		/// Text child types that the adjustment always removes and reinserts, whatever the
		/// visibility change.
		/// </summary>
		private static readonly TypeList neutralTypes = InitNeutralTypes();
        
		private static TypeList InitNeutralTypes()
		{
			TypeList tList = new TypeList( 2);
			tList.Add( typeof ( BChildText));
			tList.Add( typeof ( BChildTextLabel));
			return tList;
		}

		/// <summary>
		/// Determines if the baseObject should be visible or not.
		/// </summary>
		/// <param name="baseObject">The BaseObject concerned by visibilityTest.</param>
		/// <returns>
		/// 	<c>true</c> if [is object visible] [the specified base object]; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool IsObjectVisible( BaseObject baseObject)
		{
			if ( baseObject is BFoil)
			{
				// View objects decide their own visibility, and internal foils are always visible.
				if ( baseObject is BView)
					return ( baseObject as BView).IsVisibleIn( this);
				else if ( baseObject is BFoilInternal)
					return true;
				else
					return ViewVisibilities.IsObjectVisible( baseObject);
			}
			else
				return ViewVisibilities.IsObjectVisible( baseObject);
		}
		
		/// <summary>
		/// Returns all the IBaseObject instances which are notvisible and can be reselected.
		/// </summary>
		/// <returns></returns>
		public virtual BaseObjectCollList GetSelectableFoils()
		{
			return document.GetSelectableFoils();
		}

		/// <summary>
		/// Removes the view from the collection.
		/// </summary>
		/// <param name="viewMap"></param>
		public virtual void Remove( IViewMap viewMap)
		{
			base.Remove( viewMap);
			// When its last view map is removed, the manager unregisters itself from the document.
			if ( Count == 0)
			{
				document.RemoveViewMan( this);
			}
		}

		/// <summary>
		/// Update all views.
		/// </summary>
		/// <param name="reason">The reason.</param>
		/// <param name="viewMap"></param>
		public virtual void UpdateAllViews( ViewUpdateReason reason, IViewMap viewMap)
		{
			for ( int i = 0; i < Count; i++ )
			{
				this[ i].UpdateView( reason, viewMap);
			}
		}
		/// <summary>
		/// Insert all objects.
		/// </summary>
		public virtual void InsertAllObjects()
		{
			foreach ( IBaseObject iBaseObject in document.DocumentGroup.BaseObjectList)
			{
				BaseObject baseObject = ( BaseObject) iBaseObject;
				InsertRepresentation( baseObject);
			}
		}

		/// <summary>
		/// Removes all objects.
		/// </summary>
		/// <param name="updateOnly">if set to <c>true</c> [update only].</param>
		public virtual void RemoveAllObjects( bool updateOnly)
		{
			foreach ( IBaseObject iBaseObject in document.DocumentGroup.BaseObjectList)
			{
				BaseObject baseObject = ( BaseObject) iBaseObject;
				baseObject.RemoveRepresentation( this, updateOnly);
			}
		}

		/// <summary>
		/// Changes the base object drawing priority.
		/// </summary>
		/// <param name="baseObject">The base object.</param>
		/// <param name="priority">The priority.</param>
		public virtual void ChangeBaseObjectDrawingPriority( BaseObject baseObject, int priority)
		{
		}

		/// <summary>
		/// This methode freezes the ViewMan instance.
		/// No further Update is neccessary for all
		/// BaseObject instances within the ViewMan.
		/// Returns true, if the it succesfully freezes
		/// the ViewMan instance.
		/// Returns false, if it cannot freeze the ViewMan instance.
		/// </summary>
		public bool Freeze()
		{
			// Returns false when already frozen, so FrozenStateChanged fires only on a real state
			// change.
			if ( !isFrozen)
			{
				isFrozen = true;
				FrozenStateChanged( true);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// This methode unfreezes the ViewMan instance.
		/// Every Display instance must be updated now.
		/// Returns true, if it unfreezes the ViewMan instance.
		/// Returns false, if it cannot unfreeze the ViewMan instance.
		/// </summary>
		public bool UnFreeze() 
		{
			if ( isFrozen)
			{
				isFrozen = false;
				FrozenStateChanged( false);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Called by ViewMapGeo.InsertBaseObject.
		/// Returns True if this instance's Categories contains either the 
		/// BaseObject instance type or does not define any type.
		/// Derived class might overwrite this methode and perform additional checks.
		/// See View.ViewMan, View.RefreshDisplays for futher information.
		/// </summary>
		/// <param name="baseObject"></param>
		/// <returns></returns>
		public virtual bool AllowInsert( BaseObject baseObject)
		{
			// View-specific objects are always allowed; an empty category set allows every type.
			return 	( baseObject.IsViewSpecific || 
				( allowedCategories.BaseObjectCategories.Count == 0 || 
				allowedCategories.FindCategoryByType( baseObject.GetType()) != null));
		}

		#endregion 
		#region ISerializable Members
        
		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context)
		{
			// Before writing, the version is raised to the current default, so saved data always
			// carries at least version 5.
			ViewManVersion = ViewMan.DefaultViewManVersion;

			info.AddValue( "ViewManGuid", this.viewManGuid);
			info.AddValue( "ViewVisibilities", this.viewVisibilities);
			info.AddValue( "ViewManFlags", this.viewManFlags);
			info.AddValue( "ViewManVersion", this.viewManVersion);
			info.AddValue( "ViewManKey", this.viewManKey);
		}
        
		/// <summary>
		/// Called after the deserialization to complete deserialization.
		/// </summary>
		public virtual void OnDeserializationFinished()
		{
			viewVisibilities.OnDeserializationFinished( ViewManDoc);
			// After loading, the baseline equals the loaded state, so the first AdjustVisibility
			// sees no difference.
			lastVisibilities = ( Visibility) viewVisibilities.Clone();
		}

		/// <summary>
		/// Implements IDeserializationCallback. Instances must implement 
		/// OnDeserializationFinished instead.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public virtual void OnDeserialization( object sender)
		{
		}
		#endregion	

		#region MyConsts
		/// <summary>
		/// Contains the default view man update flags.
		/// </summary>
		public static readonly ViewManEnableToggleFlags DefaultViewManUpdateFlags = 
			ViewManEnableToggleFlags.WaitCursor | ViewManEnableToggleFlags.AccumulateUpdates;
		#endregion MyConsts

		#region Events
		/// <summary>
		/// Called when the frozen state changes.
		/// </summary>
		/// <param name="toFrozen">if set to <c>true</c> [to frozen].</param>
		protected virtual void FrozenStateChanged( bool toFrozen)
		{
		}
		#endregion Events

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public abstract object Clone();

		#endregion ICloneable Members

		#region interface definitions

		/// <summary>
		/// If the text is replayed in CAL use this methode to remove the representation in the list 
		/// without removing the BaseObject.
		/// </summary>
		/// <param name="baseObject"></param>
		/// <param name="updateOnly"></param>
		public abstract void RemoveBaseObject( BaseObject baseObject, bool updateOnly);

		/// <summary>
		/// This methode inserts a representation for the given BaseObject.
		/// </summary>
		/// <param name="baseObject"></param>
		public abstract void InsertRepresentation( BaseObject baseObject);

		/// <summary>
		/// Selects the given BaseObject.
		/// </summary>
		/// <param name="baseObject"></param>
		public abstract void SelectObject( BaseObject baseObject);

		/// <summary>
		/// Deselects the given BaseObject.
		/// </summary>
		/// <param name="baseObject"></param>
		public abstract void DeselectObject( BaseObject baseObject);

		/// <summary>
		/// Disable ViewMan
		/// </summary>
		/// <param name="accumulateUpdates">if set to <c>true</c> [accumulate updates].</param>
		/// <returns></returns>
		public abstract bool Disable( bool accumulateUpdates);

		/// <summary>
		/// Enable viewMan.
		/// </summary>
		/// <param name="immediateUpdate">if set to <c>true</c> [immediate update].</param>
		public abstract void Enable( bool immediateUpdate);

		/// <summary>
		/// Creates an instance of an implementation
		/// of the IViewMap interface that belongs to the current
		/// implementation of IViewMan.
		/// </summary>
		/// <param name="view">IView for which a view map should be created.</param>
		public abstract IViewMap CreateViewMap( IView view);
		#endregion interface definitions

	}
	#endregion ViewMan
}
