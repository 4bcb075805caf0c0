/*
 * Shows a read-only text whose content and placement come from a parent object that implements
 * IChildTextProvider. The parent is held both as a field and as a document reference. Only its
 * GUID is serialized, and the object is looked up again in OnReconstructReferences.
 * addChildText(bool) pulls the text, position, angle and alignment from the provider using
 * childTextIndex. addChildText() inserts the text into its foil. Events raised by the parent drive
 * removal, reinsertion, regeneration and following the parent's transforms, and view managers are
 * taken out and put back around each change.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Text
{
    /// <summary>
    ///     A BChildText instance is a helper object for automatic generation of readonly screen texts.
    ///     It asks its parenting object (the creator) for the screen text content and for screen text position.
    /// </summary>
    [Serializable]
    [ClassVersion(2)]
    public class BChildText : BText
    {
        /// <summary>
        /// The object the text is generated from. It is normally assigned through Parent so that a
        /// document reference is kept. Copy, paste and reference exchange remap it, and it may be
        /// null.
        /// </summary>
        private BaseObject parentBaseObject;
        /// <summary>
        /// Passed to every provider call to choose which of the parent's texts this instance shows.
        /// It is 0 unless given, and is fixed once constructed or deserialized.
        /// </summary>
        private readonly int childTextIndex;
        /// <summary>
        /// Filled only by the deserialization constructor and resolved into parentBaseObject in
        /// OnReconstructReferences. Instances built at runtime leave it Guid.Empty.
        /// </summary>
        private readonly Guid parentGuid;

        /// <summary>
        /// Uses child text index 0 and a text that is not view-specific.
        /// </summary>
        public BChildText(Document doc, BaseObject parentObject, IView view, TextProperties properties,
                          bool addProperties, Type childTextType, int childTextSubType)
            : this(doc, parentObject, view, properties, addProperties, childTextType, childTextSubType, 0)
        {
        }

        public BChildText(Document doc, BaseObject parentObject, IView view, TextProperties properties,
                          bool addProperties, Type childTextType, int childTextSubType, int childTextIndex)
            : this(doc, parentObject, view, false, properties, addProperties, childTextType, childTextSubType,
                   childTextIndex)
        {
        }

        /// <summary>
        /// Steps run in this order: pick the foil GUID, set Parent (which adds the reference), add
        /// ChildTextProperties when a type is given, add the cloned text properties, then generate
        /// content and placement. The text is not inserted into a foil here.
        /// </summary>
        public BChildText(Document doc, BaseObject parentObject, IView view, bool viewSpecific,
                          TextProperties properties, bool addProperties, Type childTextType, int childTextSubType,
                          int childTextIndex)
            : base(doc, view, viewSpecific, properties)
        {
            // Version 2 marks data that carries ChildTextIndex; the deserialization constructor
            // reads that value only when the version is at least 2.
            ObjectVersion = 2;
            // A view-specific text belongs on the view's own foil. Otherwise it takes the parent's
            // foil, and parentObject must not be null on that path. Guid.Empty is left for
            // addChildText() to fill from the parent later, or to throw if it cannot.
            if (viewSpecific && (view != null))
            {
                objectFoilGuid = view.ViewMap.ViewFoil.ObjectGuid;
            }
            else
            {
                objectFoilGuid = parentObject.Foil != null ? parentObject.Foil.ObjectGuid : Guid.Empty;
            }

            Parent = parentObject;
            this.childTextIndex = childTextIndex;

            if (childTextType != null)
            {
                var childTextP = new ChildTextProperties(childTextType, childTextSubType);
                objectProps.Add(childTextP);
            }

            if (addProperties)
            {
                // The clone keeps the caller's properties instance unshared. UpdateWorldDimensions
                // then recomputes rectHeight and rectWidth for the given view.
                var myProperties = (TextProperties) properties.Clone();
                objectProps.Add(myProperties);
                myProperties.UpdateWorldDimensions(view, ref rectHeight, ref rectWidth);
            }
            // false means both the auto text and the auto placement are applied now.
            addChildText(false);
        }

        /// <summary>
        /// Gives the copy a new GUID so it does not collide with the source. The Parent setter then
        /// drops the reference to the source's parent and adds one to newParentObject.
        /// </summary>
        public BChildText(BChildText source, BaseObject newParentObject)
            : this(source)
        {
            objectGuid = Guid.NewGuid();
            Parent = newParentObject;
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="source"></param>
        public BChildText(BChildText source)
            : base(source)
        {
            // Assigned straight to the field, which bypasses the Parent setter, so no
            // AddReferenceTo call happens here.
            parentBaseObject = source.parentBaseObject;
            childTextIndex = source.childTextIndex;
        }

        protected BChildText(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The parent is stored only as a GUID, and the object is looked up later in
            // OnReconstructReferences. Data older than version 2 leaves childTextIndex at 0.
            parentGuid = (Guid) info.GetValue("Parent", typeof (Guid));
            if (ObjectVersion >= 2)
            {
                childTextIndex = info.GetInt32("ChildTextIndex");
            }
        }

        /// <summary>
        /// Delete is always refused, even when the base class allows it. The text goes away only
        /// when the document or undo removes its parent (see OnBaseObjectNotification).
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            if (!base.IsMutableBy(modification))
            {
                return false;
            }

            if (FlagSet.AnyFlagsSet(modification, Modifications.Delete))
            {
                // do not delete the text
                return false;
            }
            return true;
        }

        /// <summary>
        /// When a parent is set, it is returned as the object that a modification applies to.
        /// </summary>
        public override BaseObject GetMutationParent(Modifications modification)
        {
            if (parentBaseObject != null)
            {
                return parentBaseObject;
            }
            return base.GetMutationParent(modification);
        }

        /// <summary>
        /// Applied data can change text properties, so content and placement are regenerated from
        /// the parent.
        /// </summary>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);
            addChildText(false);
        }

        #region DM-ChildText-Methoden

        /// <summary>
        ///     move translation
        /// </summary>
        /// <param name="translation"></param>
        /// <param name="createUndoEntry"></param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // Turning AutoPlace off keeps a manual position from being overwritten by later
            // regeneration; the auto text is still refreshed. Parent moves go through base.Move in
            // OnParentTransformed, so they leave AutoPlace unchanged.
            base.Move(translation, createUndoEntry);
            var childTextP = ChildTextProps;
            if (childTextP != null)
            {
                childTextP.AutoPlace = false;
                // if text is moved, it is no longer autoplaced
            }
        }

        /// <summary>
        ///     Checks the parent objects visibility and hides the ChildText in the ViewMan if requested.
        /// </summary>
        /// <param name="viewMan"></param>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // The text is left out of a view manager in which its parent is not visible.
            if (Parent != null && !viewMan.IsObjectVisible(Parent))
            {
                return;
            }
            base.Insert2DRep(viewMan);
        }

        /// <summary>
        /// Clone gets a new GUID so it is a separate object. CloneUndo below keeps the same GUID
        /// for the undo copy.
        /// </summary>
        public override object Clone()
        {
            return new BChildText(this)
                       {
                           objectGuid = Guid.NewGuid()
                       };
        }

        public override object CloneUndo()
        {
            return new BChildText(this);
        }

        /// <summary>
        /// Points the parent field at the new object when the parent is swapped. The
        /// ObjectUndoChanged branch relies on this.
        /// </summary>
        public override void ExChangeReference(BaseObject removingObject, BaseObject insertingObject)
        {
            base.ExChangeReference(removingObject, insertingObject);
            if (ReferenceEquals(parentBaseObject, removingObject))
            {
                parentBaseObject = insertingObject;
            }
        }

        public override void DetachReferences()
        {
            base.DetachReferences();
            var p = Parent;
            if (p != null)
            {
                // RemoveReferenceTo is called only when the parent's GUID is among the referenced
                // GUIDs.
                if (ReferencedGuids.IndexOf(p.ObjectGuid) != -1)
                {
                    // remove only if referenced
                    RemoveReferenceTo(p, true);
                }
            }
        }

        public override bool PrepareForCopying(bool notifyDereferencedObjects, BaseObjectCollList origs,
                                               BaseObjectCollList copies)
        {
            var retVal = base.PrepareForCopying(notifyDereferencedObjects, origs, copies);
            if (retVal && (parentBaseObject != null))
            {
                // origs and copies are parallel lists. If the parent is copied too, the text
                // switches to the copy at the same index; otherwise it keeps the original parent.
                var index = origs.IndexOf(parentBaseObject);
                if (index >= 0)
                {
                    parentBaseObject = copies[index] as BaseObject;
                }
            }
            return retVal;
        }

        public override bool PrepareForPasting(Document document, BFoil foil, BaseObjectCollList copyObjects,
                                               BaseObjectCollList pasteObjects)
        {
            var retVal = base.PrepareForPasting(document, foil, copyObjects, pasteObjects);
            if (retVal && (parentBaseObject != null))
            {
                // Same index mapping as in PrepareForCopying, here from the copied objects to the
                // pasted ones.
                var index = copyObjects.IndexOf(parentBaseObject);
                if (index >= 0)
                {
                    parentBaseObject = pasteObjects[index] as BaseObject;
                }
            }
            return retVal;
        }

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
            base.UpdateModified(eventArgs);
            if (eventArgs == null)
            {
                return;
            }
            // When another object is reinserted by undo and references this text's parent, that
            // object's reference to the parent is detached. This text then makes sure it
            // references the parent itself.
            if (eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted)
            {
                var baseObject = eventArgs.Data as BaseObject;
                if ((parentBaseObject != null) && (baseObject != null))
                {
                    if (baseObject.ReferencedGuids.Contains(parentBaseObject.ObjectGuid))
                    {
                        baseObject.DetachReferenceTo(parentBaseObject);
                    }
                    if (!HasReferenceTo(parentBaseObject))
                    {
                        AddReferenceTo(parentBaseObject);
                    }
                }
            }
        }

        protected override void OnBaseObjectNotification(BaseObjectEventArgs eventArgs)
        {
            base.OnBaseObjectNotification(eventArgs);

            // Notifications are ignored while this object is updating itself. Only events sent by
            // the parent are handled below.
            if (updatingObject)
            {
                return;
            }

            if (ReferenceEquals(parentBaseObject, eventArgs.Sender))
            {
                bool oldState;
                switch (eventArgs.Description)
                {
                    // These parent events need no action.
                    case BaseObjectEventDescription.ObjectDeleted:
                        break;
                    case BaseObjectEventDescription.ObjectReferenceAdded:
                        break;
                    case BaseObjectEventDescription.ObjectReferenceRemoved:
                        break;
                    case BaseObjectEventDescription.ObjectReshaped:
                        break;
                    case BaseObjectEventDescription.ObjectMaterialDropped:
                        break;
                    case BaseObjectEventDescription.ObjectDocRemoved:
                    case BaseObjectEventDescription.ObjectUndoRemoved:
                        // The parent has left the document, so its reference to this text is
                        // detached. If the text sits on a foil, it is removed without an undo
                        // entry.
                        if (parentBaseObject != null)
                        {
                            parentBaseObject.DetachReferenceTo(this);
                            if (Foil != null)
                            {
                                Document.Remove(this, Document.UndoMode.None);
                            }
                        }
                        break;
                    case BaseObjectEventDescription.ObjectDocInserted:
                        // The parent has just been inserted and the text is not on a foil yet.
                        // Once insertion succeeds, the text is taken out of the view managers,
                        // regenerated with placement and put back, so the views show the final
                        // text.
                        if (Foil == null)
                        {
                            oldState = Document.DisableAllViewMans(ViewManUpdateFlags);
                            try
                            {
                                if (addChildText())
                                {
                                    Document.ViewManRemove(this, false);
                                    addChildText(false);
                                    Document.ViewManInsert(this, false);
                                }
                            }
                            finally
                            {
                                // View managers are enabled again only if they were enabled before
                                // this branch disabled them.
                                if (oldState)
                                {
                                    Document.EnableAllViewMans(true);
                                }
                            }
                        }
                        break;
                    case BaseObjectEventDescription.ObjectUndoInserted:
                        // The guard matters: addChildText() throws if the text is already on a
                        // foil.
                        if (Foil == null)
                        {
                            addChildText();
                        }
                        if (parentBaseObject != null)
                        {
                            // Restores the parent's reference to this text, and then announces the
                            // undo insertion of this text.
                            parentBaseObject.ReAttachReferenceTo(this);
                        }
                        FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectUndoInserted, null, true);
                        break;
                    case BaseObjectEventDescription.ObjectChanged:
                        // A content change in the parent inserts the text if needed. Then it
                        // regenerates through OnParentChanged, between removal from and
                        // reinsertion into the view managers, with all view managers disabled.
                        oldState = Document.DisableAllViewMans(ViewManUpdateFlags);
                        try
                        {
                            if (Foil == null)
                            {
                                addChildText();
                            }
                            if (Foil != null)
                            {
                                Document.ViewManRemove(this, false);
                                OnParentChanged(eventArgs);
                                Document.ViewManInsert(this, false);
                            }
                        }
                        finally
                        {
                            if (oldState)
                            {
                                Document.EnableAllViewMans(true);
                            }
                        }
                        break;
                    case BaseObjectEventDescription.ObjectUndoChanged:
                        // Parent operation to be undone ...
                        Document.Remove(this, Document.UndoMode.None);
                        // The text has just been removed from the document without undo. It is
                        // rebound to the parent carried in Data and regenerated, but it is not
                        // reinserted in this branch.
                        var newParent = eventArgs.Data as BaseObject; // new (undo) parent
                        if (newParent != null)
                        {
                            ExChangeReference(eventArgs.Sender, newParent);
                            OnParentChanged(eventArgs);
                        }
                        break;
                    case BaseObjectEventDescription.ObjectMoved:
                        // Applies the parent's move to the text and raises this text's own
                        // ObjectMoved event with the same vector. This happens while the text is
                        // out of the view managers. The three branches below work the same way for
                        // rotate, mirror and transform.
                        if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            OnParentTransformed(eventArgs);
                            FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectMoved,
                                                        eventArgs.Data as Vector3, true);
                            Document.ViewManInsert(this, false);
                        }
                        break;
                    case BaseObjectEventDescription.ObjectRotated:
                        if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            OnParentTransformed(eventArgs);
                            FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectRotated,
                                                        eventArgs.Data as BaseObjectEventDataRotated, true);
                            Document.ViewManInsert(this, false);
                        }
                        break;
                    case BaseObjectEventDescription.ObjectMirrored:
                        if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            OnParentTransformed(eventArgs);
                            FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectMirrored,
                                                        eventArgs.Data as BaseObjectEventDataMirrored, true);
                            Document.ViewManInsert(this, false);
                        }
                        break;
                    case BaseObjectEventDescription.ObjectTransformed:
                        if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            OnParentTransformed(eventArgs);
                            FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectTransformed,
                                                        eventArgs.Data as Matrix4, true);
                            Document.ViewManInsert(this, false);
                        }
                        break;
                }
            }
        }

        public override void OnReconstructReferences()
        {
            base.OnReconstructReferences();
            // An empty GUID or one that cannot be resolved to a BaseObject leaves the parent null.
            // The field is set directly, so no reference is added here.
            if (parentGuid == Guid.Empty)
            {
                parentBaseObject = null;
            }
            else
            {
                parentBaseObject = objectDocument.FindBaseObjectByGuid(parentGuid) as BaseObject;
            }
        }

        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();

            // true refreshes only the content, so the position that was serialized is kept.
            addChildText(true);
        }

        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            // A null argument yields null without building any pages.
            if (args == null)
            {
                return null;
            }

            var pageList = AddDialogPages(args);

            // Data and defaults event handling are both turned off for the pages of this text.
            args.PageDialog.DataEventHandling = PageEventHandlingType.DisableAll;
            // formatting only, no data to change
            args.PageDialog.DefaultsEventHandling = PageEventHandlingType.DisableAll; 
            
            return pageList;
        }

        #endregion

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Set before base.GetObjectData so that the version stored with the data matches the
            // ChildTextIndex entry written below.
            ObjectVersion = 2;
            base.GetObjectData(info, context);
            // A null parent is written as Guid.Empty, which OnReconstructReferences reads back as
            // no parent.
            info.AddValue("Parent", parentBaseObject != null ? parentBaseObject.ObjectGuid : Guid.Empty);
            info.AddValue("ChildTextIndex", childTextIndex);
        }

        #region Properties

        public BaseObject Parent
        {
            get { return parentBaseObject; }
            set
            {
                // Assigning the current instance again does nothing. A change removes the
                // reference to the old parent, and then adds one to the new parent unless it
                // already exists. Assigning null only removes.
                if (!ReferenceEquals(parentBaseObject, value))
                {
                    if (parentBaseObject != null)
                    {
                        RemoveReferenceTo(parentBaseObject, true);
                    }
                    parentBaseObject = value;
                    if (parentBaseObject != null)
                    {
                        if (!HasReferenceTo(parentBaseObject))
                        {
                            AddReferenceTo(parentBaseObject);
                        }
                    }
                }
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strText")]
        public ChildTextProperties ChildTextProps
        {
            // Null when the text was built without a childTextType. In that case
            // addChildText(bool) does nothing.
            get { return objectProps.GetTypedObject(typeof (ChildTextProperties)) as ChildTextProperties; }
        }

        public int ChildTextIndex
        {
            get { return childTextIndex; }
        }

        public Guid ParentGuid
        {
            get { return parentGuid; }
        }

        /// <summary>
        /// Regenerates both content and placement from the parent, as long as AutoText and
        /// AutoPlace allow it.
        /// </summary>
        public void RebuildText()
        {
            addChildText(false);
        }

        #endregion

        #region Internals

        /// <summary>
        /// Replaces the GUID and leaves the parent, references and foil untouched.
        /// </summary>
        internal void DMForceNewGuid()
        {
            objectGuid = Guid.NewGuid();
        }

        protected virtual void OnParentChanged(BaseObjectEventArgs eventArgs)
        {
            var description = eventArgs.Description;
            // Only ObjectChanged and ObjectUndoChanged lead to regeneration; any other description
            // is ignored.
            if (description == BaseObjectEventDescription.ObjectChanged ||
                description == BaseObjectEventDescription.ObjectUndoChanged)
            {
                addChildText(false);
                return;
            }
        }

        protected virtual void OnParentTransformed(BaseObjectEventArgs eventArgs)
        {
            // Works through base.Move and passes false for undo, so AutoPlace is kept and no undo
            // entry is made. Rotate, mirror and transform are skipped when Data has the wrong
            // type. Mirror here is this class's override, so it regenerates afterwards.
            switch (eventArgs.Description)
            {
                case BaseObjectEventDescription.ObjectMoved:
                    base.Move(eventArgs.Data as Vector3, false);
                    break;
                case BaseObjectEventDescription.ObjectRotated:
                    var rData = eventArgs.Data as BaseObjectEventDataRotated;
                    if (rData != null)
                    {
                        Rotate(rData.Center, rData.Axis, rData.Angle, false);
                    }
                    break;
                case BaseObjectEventDescription.ObjectMirrored:
                    var mData = eventArgs.Data as BaseObjectEventDataMirrored;
                    if (mData != null)
                    {
                        Mirror(mData.Center, mData.Axis, false);
                    }
                    break;
                case BaseObjectEventDescription.ObjectTransformed:
                    var tData = eventArgs.Data as Matrix4;
                    if (tData != (Matrix4) null)
                    {
                        Transform(tData, false);
                    }
                    break;
            }
        }

        private bool addChildText()
        {
            // The method may run only while the text is not on a foil; callers check Foil first.
            if (objectFoil != null)
            {
                throw new BaseInvalidOperationException("BChildText already inserted.");
            }

            // If the foil GUID is still empty, it is taken from the parent's foil. With neither
            // available, insertion cannot happen and the method throws.
            if (objectFoilGuid == Guid.Empty)
            {
                if (parentBaseObject != null && parentBaseObject.Foil != null)
                {
                    objectFoilGuid = parentBaseObject.Foil.ObjectGuid;
                }
                else
                {
                    throw new BaseInvalidOperationException("No valid foil-Guid to insert a BChildText.");
                }
            }

            var foil = objectDocument.FindBaseObjectByGuid(objectFoilGuid) as BFoil;
            // A GUID that does not resolve to a BFoil inserts nothing, and the method then returns
            // false.
            if (foil != null)
            {
                if (IsViewSpecific)
                {
                    // A view-specific text must go on a BView foil, and it is inserted exclusively
                    // into that view's map.
                    var vFoil = foil as BView;
                    if (vFoil == null)
                    {
                        throw new BaseInvalidOperationException(
                            "A view-specific BChildText should be inserted to a view-foil!");
                    }
                    objectDocument.InsertExclusively(this, vFoil.View.ViewMap, Document.UndoMode.None);
                }
                else
                {
                    objectDocument.Insert(this, foil, Document.UndoMode.None);
                }
            }
            // True when the text now sits on a foil. Callers use this to decide whether to
            // regenerate and refresh the views.
            return objectFoil != null;
        }

        private void addChildText(bool onlyParentDataUpdate)
        {
            // Nothing happens unless the parent implements IChildTextProvider and
            // ChildTextProperties are present.
            var provider = parentBaseObject as IChildTextProvider;
            if (provider == null)
            {
                return;
            }

            var prop = ChildTextProps;
            if (prop == null)
            {
                return;
            }

            if (prop.AutoText)
            {
                try
                {
                    var textprop = TextProps;
                    if (textprop != null)
                    {
                        var autoText = provider.GetAutoText(childTextIndex);
                        // A null auto text keeps the current text. The world dimensions are
                        // recomputed for the active view after each change.
                        if (autoText != null)
                        {
                            textprop.Text = autoText;
                            textprop.UpdateWorldDimensions(Application.ActiveView, ref rectHeight, ref rectWidth);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged and not thrown, so placement below still runs.
                    Cad.CyUtil.Logging.Log(this, e);
                }
            }

            if (onlyParentDataUpdate)
            {
                return; // do not place if undo or doc insert
            }

            if (prop.AutoPlace)
            {
                try
                {
                    // A null position leaves the transformation as it is. Otherwise the angle and
                    // both alignments come from the provider, and the transformation is reset
                    // before the move. For example, a position of (10,0,0) puts the text exactly
                    // there, and any earlier rotation or mirror is discarded.
                    var pos = provider.GetAutoPosition(childTextIndex);
                    if (pos != (Vector3) null)
                    {
                        var textprop = TextProps;
                        if (textprop != null)
                        {
                            textprop.Angle = provider.GetAutoAngle(childTextIndex);
                            textprop.TextData.HAlign = provider.GetAutoHAlign(childTextIndex);
                            textprop.TextData.VAlign = provider.GetAutoVAlign(childTextIndex);
                        }
                        transformation.Reset();
                        transformation.MoveTo(pos);
                    }
                }
                catch (Exception e)
                {
                    Cad.CyUtil.Logging.Log(this, e);
                }
            }
        }

        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            // After the mirror, the text is regenerated. When AutoPlace is on, the provider's
            // position and angle replace the mirrored placement.
            base.Mirror(center, axis, createUndoEntry);
            addChildText(false);
        }

        #endregion
    }
}
