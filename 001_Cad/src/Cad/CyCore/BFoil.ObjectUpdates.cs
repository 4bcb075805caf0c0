namespace Cad.CyCore
{
	using System;
	using Cad.CyCore.Collections;
	using Cad.CyCore.Settings;
	using Cad.CyCore.UndoRedo;
	using Cad.CyCore.V2D;
	using Cad.CyGUI;
	using Cad.CyGUI.Base;
	using Cad.CyMath;
	using Cad.CyMath.Collections;
	using Cad.CyUtil;
	using Cad.CyUtil.IO;
	using System.Collections.Generic;

	/// <summary>
	/// Represents a foil.
	/// </summary>
	[Serializable]
	public partial class BFoil : BGroup
	{
		/// <summary>Is the foil selectable?</summary>
		protected bool isSelectable;

		/// <summary>Has the foil been modified?</summary>
		protected bool isModified;

		/// <summary>The working plane of the foil.</summary>
		protected WorkingPlane workingPlane;

		/// <summary>Foil specific data.</summary>
		internal FileChunkList blackBox;

		#region IDisposable

		/// <summary>Flag: Has Dispose already been called?</summary>
		private bool isdisposed = false;

		#endregion

		/// <summary>
		/// An event, which gets fired when references and properties were successfully reconstructed after reading.
		/// </summary>
		public event EventHandler ReconstructedReferences;

		/// <summary>Occurs when the foil transformation finished.</summary>
		public EventHandler FinalizedTransform;

		/// <summary>Occurs when the foil is about to finish its transformation.</summary>
		public EventHandler FinalizingTransform;

		/// <summary>
		/// Gets the foil name extended with some foil type indicators.
		/// </summary>
		public virtual string NameExtended
		{
			get { return groupName; }
		} // NameExtended

		/// <summary>
		/// Gets the selectable flag.
		/// </summary>
		public virtual bool IsSelectable
		{
			get { return isSelectable; }
		} // IsSelectable

		/// <summary>
		/// Gets or sets the modified flag.
		/// </summary>
		public bool Modified
		{
			get { return isModified; }
			set { isModified = value; }
		} // Modified

		/// <summary>
		/// Gets or sets the working plane.
		/// </summary>
		public virtual WorkingPlane WorkingPlane
		{
			get { return workingPlane; }
			set { workingPlane = value; }
		} // WorkingPlane

		/// <summary>
		/// <see cref="FileChunk"/>s containing <see cref="BFoil"/> specific data.
		/// </summary>
		/// <remarks>True black box.</remarks>
		public FileChunkList ObjectBlackBox
		{
			get
			{
				if (blackBox != null)
					return blackBox;
				return null;
			}
			set { blackBox = value; }
		} // ObjectBlackBox

		/// <summary>
		/// Gets the foil's properties.
		/// </summary>
		public FoilProperties FoilProps
		{
			get { return objectProps.GetTypedObject(typeof(FoilProperties)) as FoilProperties; }
		} // FoilProps

		/// <summary>
		/// Gets the level to be used when dropping an object at world coordinates <paramref name = 'x' /> and <paramref name = 'y' />.
		/// <paramref name= 'bottom'/> determines whether the bottom or top z-coordinate should be used.
		/// </summary>
		/// <param name="x">X-coordinate.</param>
		/// <param name="y">Y-coordinate.</param>
		/// <param name="bottom"> Use the bottom z-coordinate of the foil.</param>
		/// <returns></returns>
		public virtual double GetDropLevel(double x, double y, bool bottom)
		{
			// x, y and bottom are not used here; a foil without a plane drops at level 0.
			if (workingPlane != null)
				return workingPlane.PlanePoint.z;
			return 0;
		} // GetDropLevel(Double, Double, Boolean)

		/// <summary>
		/// Gets the level to be used when dropping an object at world coordinates <paramref name = 'x' /> and <paramref name = 'y' />.
		/// Uses the bottom z-coordinate of the foil.
		/// </summary>
		/// <param name="x">X-coordinate.</param>
		/// <param name="y">Y-coordinate.</param>
		/// <returns></returns>
		public virtual double GetDropLevel(double x, double y)
		{
			return GetDropLevel(x, y, true);
		} // GetDropLevel(Double, Double)

		/// <summary>
		/// Set this foil as the current active foil for current active view.
		/// </summary>
		public void SetActive()
		{
			// The foil's document must own the active view before ActiveViewMap gives this foil's
			// view map.
			if (Application.ActiveDocument != objectDocument)
				Application.ActivateView(objectDocument.Views[0]);

			// set active foil
			IViewMap viewMap = Application.ActiveViewMap;

			if (viewMap != null)
				viewMap.ActiveFoil = this;

			// fire active foil event
			OnActivation();

			DocumentManager docMan = Application.DocManager as DocumentManager;

			// Listeners are told only after the foil has been set active on the view map, so they
			// see the new state.
			if (docMan != null && viewMap != null)
				docMan.FireActiveViewFoilChanged(new ViewEventArgs(viewMap.View));

			if (viewMap != null)
				viewMap.UpdateView(ViewUpdateReason.InvalidateView, null);
		} // SetActive()

		/// <summary>
		/// Called when the foil is activated.
		/// </summary>
		public virtual void OnActivation()
		{
		} // OnActivation()

		/// <summary>
		/// Prepares every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// for inserting into the <see cref="Document"/> object indirectly
		/// represented by this <see cref="BFoil"/> object, using <see cref="FinalizeInsert"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <returns>
		/// A <see cref="FoilUpdateResult"/> object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// This object should be passed to <see cref="FinalizeInsert"/>.
		/// </returns>
		public virtual FoilUpdateResult InitializeInsert(BaseObjectCollList objects)
		{
			// Each Initialize call turns off view refresh and returns a result that the matching
			// Finalize call needs in order to turn it on again; a null result leaves refresh off.
			FoilUpdateResult result = null;

			if (objectDocument != null && objects != null && objectDocument.DocUndoManager != null)
			{
				// Without an undo manager nothing is prepared and null is returned.
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					// initialize insert
					baseObject.InitializeInsert();
				}
			}

			return result;
		} // InitializeInsert(BaseObjectCollList)

		/// <summary>
		/// Inserts every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// into the <see cref="Document"/> object indirectly
		/// represented by this <see cref="BFoil"/> object.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="undoMode">Determines whether or not to create <see cref="UndoRedo.UndoManagerEntry"/>s with <see cref="UndoRedo.DocumentModification"/> actions.</param>
		/// <param name="initializeResult">
		/// An object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// Use the one, which was returned by <see cref="InitializeInsert"/>.
		/// </param>
		public virtual void FinalizeInsert(BaseObjectCollList objects, Document.UndoMode undoMode, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null || objects == null)
				return;

			// Objects are not checked for belonging to this foil here, unlike the other Finalize
			// methods.
			foreach (IBaseObject ibaseObject in objects)
			{
				BaseObject baseObject = (BaseObject)ibaseObject;

				BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectDocInserted, objectDocument);

				objectDocument.BaseObjectListVisibilityChanged(eventArgs);

				// finalize the insert
				baseObject.FinalizeInsert();

				// With CreateItem but no open undo entry, no undo element is recorded.
				if (undoMode == Document.UndoMode.CreateItem &&
					objectDocument.DocUndoManager.CurrentEntry != null)
					objectDocument.DocUndoManager.AddElement(baseObject);

				// The object is drawn in the views only after FinalizeInsert, so the views show
				// its final state.
				objectDocument.ViewManInsert(baseObject, false);
			}
			// Refresh is turned back on only after every object has been inserted, so the views
			// are updated once and not for each object.
			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeInsert(BaseObjectCollList, Document.UndoMode, FoilUpdateResult)

		/// <summary>
		/// Removes every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// from the <see cref="Document"/> object indirectly
		/// represented by this <see cref="BFoil"/> object, using <see cref="FinalizeRemove"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="undoMode">Determines whether or not to create <see cref="UndoRedo.UndoManagerEntry"/>s with <see cref="UndoRedo.DocumentModification"/> actions.</param>
		/// <returns>
		/// A <see cref="FoilUpdateResult"/> object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// This object should be passed to <see cref="FinalizeRemove"/>.
		/// </returns>
		public virtual FoilUpdateResult InitializeRemove(BaseObjectCollList objects, Document.UndoMode undoMode)
		{
			FoilUpdateResult result = null;

			if (objectDocument != null && objects != null && objectDocument.DocUndoManager != null)
			{
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					// Objects on other foils are skipped, so one mixed list can be passed to every
					// foil in turn.
					if (baseObject.Foil == this)
					{
						// The undo element is recorded before InitializeRemove, so it holds the
						// state before removal.
						if (undoMode == Document.UndoMode.CreateItem &&
							objectDocument.DocUndoManager.CurrentEntry != null)
							objectDocument.DocUndoManager.AddElement(baseObject);

						// initialize remove
						baseObject.InitializeRemove();
					}
				}
			}

			return result;
		} // InitializeRemove(BaseObjectCollList, Document.UndoMode)

		/// <summary>
		/// Removes every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// from the <see cref="Document"/> object indirectly
		/// represented by this <see cref="BFoil"/> object.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="initializeResult">
		/// An object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// Use the one, which was returned by <see cref="InitializeRemove"/>.
		/// </param>
		public virtual void FinalizeRemove(BaseObjectCollList objects, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null || objects == null)
				return;

			foreach (IBaseObject ibaseObject in objects)
			{
				BaseObject baseObject = (BaseObject)ibaseObject;

				// Matched by GUID, not by reference, so children still tied to an earlier instance
				// of this foil after an undo are removed too.
				if (baseObject.objectFoilGuid != objectGuid)
					continue;

				// remove the object from its views
				objectDocument.ViewManRemove(baseObject, false);

				// remove the object from the foils list
				RemoveBaseObject(baseObject);

				BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectDocRemoved, objectDocument);

				objectDocument.BaseObjectListVisibilityChanged(eventArgs);

				// finalize the remove
				baseObject.FinalizeRemove(this);
			}

			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeRemove(BaseObjectCollList, FoilUpdateResult)

		/// <summary>
		/// Prepares every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// for moving, scaling, rotating or mirroring indirectly, using <see cref="FinalizeTransform"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="undoMode">Determines whether or not to create <see cref="UndoRedo.UndoManagerEntry"/>s with <see cref="UndoRedo.DocumentModification"/> actions.</param>
		/// <returns>
		/// A <see cref="FoilUpdateResult"/> object, which holds informations about how
		/// the supplied <paramref name="objects"/> were prepared.<br/>
		/// This object should be passed to <see cref="FinalizeTransform"/>.
		/// </returns>
		public virtual FoilUpdateResult InitializeTransform(BaseObjectCollList objects, Document.UndoMode undoMode)
		{
			FoilUpdateResult result = null;

			if (objectDocument != null && objects != null && objectDocument.DocUndoManager != null)
			{
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					if (baseObject.Foil == this)
					{
						// The undo element is recorded and the object taken out of the views
						// before it changes; FinalizeTransform puts it back.
						if (undoMode == Document.UndoMode.CreateItem &&
							objectDocument.DocUndoManager.CurrentEntry != null)
							objectDocument.DocUndoManager.AddElement(baseObject);
						objectDocument.ViewManRemove(baseObject, false);

						// initialize object transformation
						baseObject.InitializeTransform();
					}
				}
			}

			return result;
		} // InitializeTransform(BaseObjectCollList, Document.UndoMode)

		/// <summary>
		/// Transform every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// indirectly.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="eventDescription">Event description.</param>
		/// <param name="eventData">
		/// Transformation data, which will be sent with the
		/// event.<br/>
		/// This will be <see cref="Vector3List"/> if applied by <see cref="V2DAlignTool"/>,
		/// otherwise it should be one of the transformation vectors, e.g.
		/// move vector.
		/// </param>
		/// <param name="initializeResult">
		/// An object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// Use the one, which was returned by <see cref="InitializeTransform"/>.
		/// </param>
		public virtual void FinalizeTransform(BaseObjectCollList objects, BaseObjectEventDescription eventDescription, object eventData, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null || objects == null)
				return;

			// FinalizedTransform is raised in the finally block, so every FinalizingTransform has
			// a matching FinalizedTransform, even if a step throws.
			FinalizingTransform?.Invoke(this, EventArgs.Empty);

			Vector3List vecList = eventData as Vector3List;

			try
			{
				foreach (IBaseObject ibo in objects)
				{
					BaseObject baseObject = (BaseObject)ibo;

					// only process baseObjects which belong to this foil
					if (baseObject.Foil != this)
						continue;

					Vector3 eventDataVector = null;

					// get the vector from the list at the same index position
					// or the first one, if 'eventData' was a Vector3List
					if (vecList != null)
					{
						// The vector is chosen by the object's position in the full list, with
						// objects of other foils counted too. Example: objects [a, b, c] with
						// vectors [v0, v1] give c the vector v0, because index 2 is out of range.
						int index = objects.IndexOf(baseObject);

						// An empty Vector3List would throw here.
						if (index < 0 || index >= vecList.Count)
							eventDataVector = vecList[0];
						else
							eventDataVector = vecList[index];
					}

					// create EventArgs for the update
					BaseObjectEventArgs eventArgs;

					if (eventDataVector != null)
						eventArgs = new BaseObjectEventArgs(baseObject, eventDescription, eventDataVector);
					else
						eventArgs = new BaseObjectEventArgs(baseObject, eventDescription, eventData);

					// The data is applied before UpdateModified and FinalizeTransform, and the
					// object goes back into the views only after that.
					baseObject.FireBaseObjectModifiedEvent(eventArgs);
					baseObject.UpdateModified(eventArgs);

					// finalize the object's transformation
					baseObject.FinalizeTransform();

					objectDocument.ViewManInsert(baseObject, false);

					// create EventArgs for notifying the transformation is complete
					BaseObjectEventArgs afterEventArgs = null;

					if (eventDataVector != null)
						afterEventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectFinalizedTransform, eventDataVector);
					else
						afterEventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectFinalizedTransform, eventData);

					baseObject.FireBaseObjectModifiedEvent(afterEventArgs);
				}

				// If an object throws, refresh stays off, though FinalizedTransform is still
				// raised.
				if (initializeResult != null && initializeResult.EnableAllViewMans)
					objectDocument.EnableAllViewMans(true);
			}
			finally
			{
				FinalizedTransform?.Invoke(this, EventArgs.Empty);
			} // try/finally
			
		} // FinalizeTransform(BaseObjectCollList, BaseObjectEventDescription, Object, FoilUpdateResult)

		/// <summary>
		/// Prepares every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// for reshaping indirectly, using <see cref="FinalizeReshape"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="undoMode">Determines whether or not to create <see cref="UndoRedo.UndoManagerEntry"/>s with <see cref="UndoRedo.DocumentModification"/> actions.</param>
		/// <returns>
		/// A <see cref="FoilUpdateResult"/> object, which holds informations about how
		/// the supplied <paramref name="objects"/> were prepared.<br/>
		/// This object should be passed to <see cref="FinalizeReshape"/>.
		/// </returns>
		public virtual FoilUpdateResult InitializeReshape(BaseObjectCollList objects, Document.UndoMode undoMode)
		{
			FoilUpdateResult result = null;

			if (objectDocument != null && objects != null && objectDocument.DocUndoManager != null)
			{
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					if (baseObject.Foil == this)
					{
						if (undoMode == Document.UndoMode.CreateItem &&
							objectDocument.DocUndoManager.CurrentEntry != null)
							objectDocument.DocUndoManager.AddElement(baseObject);
						objectDocument.ViewManRemove(baseObject, false);

						// initialize object reshape
						baseObject.InitializeReshape();
					}
				}
			}

			return result;
		} // InitializeReshape(BaseObjectCollList, Document.UndoMode)

		/// <summary>
		/// Reshape every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// indirectly.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="eventDescription">Event description.</param>
		/// <param name="eventData">Reshape data, which will be sent with the event. This will be a list of <see cref="BaseObjectEventDataReshaped"/> objects.</param>
		/// <param name="initializeResult">
		/// An object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// Use the one, which was returned by <see cref="InitializeReshape"/>.
		/// </param>
		public virtual void FinalizeReshape(BaseObjectCollList objects, BaseObjectEventDescription eventDescription, object eventData, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null || objects == null)
				return;

			List<BaseObjectEventDataReshaped> reshapeData = eventData as List<BaseObjectEventDataReshaped>;

			foreach (IBaseObject ibo in objects)
			{
				BaseObject baseObject = (BaseObject)ibo;

				// only process baseObjects which belong to this foil
				if (baseObject.Foil != this)
					continue;

				BaseObjectEventDataReshaped eventDataReshape = null;

				// get the event data from the list at the same index position
				// or null, if 'eventData' was not a list
				if (reshapeData != null)
				{
					int index = objects.IndexOf(baseObject);

					// Indexing works as in FinalizeTransform: out-of-range positions fall back to
					// the first entry, and an empty list throws.
					if (index < 0 || index >= reshapeData.Count)
						eventDataReshape = reshapeData[0];
					else
						eventDataReshape = reshapeData[index];
				}

				// create EventArgs for the update
				BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(baseObject, eventDescription, eventDataReshape);

				baseObject.FireBaseObjectModifiedEvent(eventArgs);
				baseObject.UpdateModified(eventArgs);

				// finalize the object's reshaping
				baseObject.FinalizeReshape();

				objectDocument.ViewManInsert(baseObject, false);

				// create EventArgs for notifying the reshaping is complete
				BaseObjectEventArgs afterEventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectFinalizedReshape, eventDataReshape);

				baseObject.FireBaseObjectModifiedEvent(afterEventArgs);
			}

			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeReshape(BaseObjectCollList, BaseObjectEventDescription, Object, FoilUpdateResult)

		/// <summary>
		/// Prepares every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// for updating indirectly, using <see cref="FinalizeUpdate"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="undoText">Message for undo.</param>
		/// <param name="addUndoTypeText">Add some old undo text?</param>
		/// <returns>
		/// A <see cref="FoilUpdateResult"/> object, which holds informations about how
		/// the supplied <paramref name="objects"/> were prepared.<br/>
		/// This object should be passed to <see cref="FinalizeUpdate"/>.
		/// </returns>
		public virtual FoilUpdateResult InitializeUpdate(BaseObjectCollList objects,
			string undoText, bool addUndoTypeText)
		{
			FoilUpdateResult result = null;

			if (objectDocument != null && objectDocument.DocUndoManager != null)
			{
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				// start a new undo entry if there is currently no current one
				if (objectDocument.DocUndoManager.CurrentEntry == null)
				{
					objectDocument.DocUndoManager.OpenEntry(UndoManager.UndoType.Changed, undoText, null, addUndoTypeText);
					result.OpenedUndoEntry = true;
				}

				// objects is not checked for null here and would throw.
				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					if (baseObject.Foil == this)
					{
						if (objectDocument.DocUndoManager.CurrentEntry != null)
							objectDocument.DocUndoManager.AddElement(baseObject);
						objectDocument.ViewManRemove(baseObject, false);
					}
				}
			}

			return result;
		} // InitializeUpdate(BaseObjectCollList, String, Boolean)

		/// <summary>
		/// Updates every <see cref="BaseObject"/> in <paramref name="objects"/>
		/// indirectly.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="initializeResult">
		/// An object, which holds informations about how the
		/// supplied <paramref name="objects"/> were prepared.<br/>
		/// Use the one, which was returned by <see cref="InitializeUpdate"/>.
		/// </param>
		public virtual void FinalizeUpdate(BaseObjectCollList objects, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null || objectDocument.DocUndoManager == null)
				return;

			// The undo entry is closed before the changes are applied, so it holds only the states
			// recorded in InitializeUpdate. An entry that InitializeUpdate did not open is left open.
			if (initializeResult != null && initializeResult.OpenedUndoEntry && objectDocument.DocUndoManager.CurrentEntry != null)
				objectDocument.DocUndoManager.CloseEntry();

			foreach (IBaseObject ibaseObject in objects)
			{
				BaseObject baseObject = (BaseObject)ibaseObject;

				if (baseObject.Foil == this)
				{
					BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectChanged, null);
					baseObject.FireBaseObjectModifiedEvent(eventArgs);
					baseObject.UpdateModified(eventArgs);
					objectDocument.ViewManInsert(baseObject, false);

					BaseObjectEventArgs afterEventArgs = new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectFinalizedUpdate, null);
					baseObject.FireBaseObjectModifiedEvent(afterEventArgs);
				}
			}

			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeUpdate(BaseObjectCollList, FoilUpdateResult)

		/// <summary>
		/// Prepares related <see cref="BaseObject"/>s
		/// for replacing objects indirectly, using <see cref="FinalizeUndoReplaceObjects"/>.
		/// </summary>
		/// <returns>An <see cref="FoilUpdateResult"/> object about which objects were prepared.</returns>
		public virtual FoilUpdateResult InitializeUndoReplaceObjects()
		{
			FoilUpdateResult result = null;

			if (objectDocument != null)
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

			return result;
		} // InitializeUndoReplaceObjects()

		/// <summary>
		/// Updates related <see cref="BaseObject"/>s indirectly.
		/// </summary>
		/// <param name="initializeResult">Use the object, which was returned by <see cref="InitializeUndoReplaceObjects"/>.</param>
		public virtual void FinalizeUndoReplaceObjects(FoilUpdateResult initializeResult)
		{
			// objectDocument is not checked for null here, unlike the other Finalize methods.
			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeUndoReplaceObjects(FoilUpdateResult)

		/// <summary>
		/// Prepares related <see cref="BaseObject"/>s
		/// for updating due to a mutation indirectly, using
		/// <see cref="FinalizeMutationUpdate"/>.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <returns>An <see cref="FoilUpdateResult"/> object about which objects were prepared.</returns>
		public virtual FoilUpdateResult InitializeMutationUpdate(BaseObjectCollList objects)
		{
			FoilUpdateResult result = null;
			if (objectDocument != null)
			{
				result = new FoilUpdateResult(objectDocument.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags));

				// objects is not checked for null.
				foreach (IBaseObject ibaseObject in objects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;

					if (baseObject.Foil == this)
						objectDocument.ViewManRemove(baseObject, false);
				}
			}
			return result;
		} // InitializeMutationUpdate(BaseObjectCollList)

		/// <summary>
		/// Updates related <see cref="BaseObject"/>s due to a mutation
		/// indirectly.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="initializeResult">Use the object, which was returned by <see cref="InitializeMutationUpdate"/>.</param>
		public virtual void FinalizeMutationUpdate(BaseObjectCollList objects, FoilUpdateResult initializeResult)
		{
			if (objectDocument == null)
				return;

			foreach (IBaseObject ibaseObject in objects)
			{
				BaseObject baseObject = (BaseObject)ibaseObject;

				// only process baseObjects which belong to this foil
				if (baseObject.Foil == this)
					objectDocument.ViewManInsert(baseObject, false);
			}
			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeMutationUpdate(BaseObjectCollList, FoilUpdateResult)

		/// <summary>
		/// Fire the OnReconstructedReferences event.
		/// </summary>
		/// <param name="e"></param>
		internal void OnReconstructedReferences(EventArgs e)
		{
			if (ReconstructedReferences != null)
				ReconstructedReferences(this, e);
		} // OnReconstructedReferences(EventArgs)

		/// <summary>
		/// Return a string that represents the foil.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return $"{GetType().Name} ({NameExtended})";
		} // ToString()
	} // BFoil
} // Cad.CyCore
