/*
 * Records one undoable operation as two stacks kept in step, and replays it against the manager's
 * document in either direction. AddElement picks the entry shape by undo type: geometric and foil
 * changes push the object's guid onto both stacks, while other types push the live object together
 * with either a detached clone or the object itself. UndoRedo pops both stacks together, finds
 * each entry's current instance in the document, and either acts on that object at once or
 * collects it for one batch document call after the loop. View updates are disabled for the whole
 * replay. DeleteAllReferencedEntries and ChangeAffectedObjects rewrite the stacks in place and
 * keep their order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;

namespace Cad.CyCore.UndoRedo
{
    public class UndoRedoEntry
    {
        private readonly UndoManager undoManager;
        /// <summary>
        /// Paired entry by entry with objStack. It holds the same guid for guid-based types, a
        /// detached clone for Changed and other cloning types, and the very same object for
        /// Inserted, Deleted and the dropped-material types.
        /// </summary>
        private readonly Stack clonedObjStack;
        /// <summary>
        /// Holds BaseObject instances or boxed Guids. The helpers below tell the two apart by
        /// trying a BaseObject cast first.
        /// </summary>
        private readonly Stack objStack;
        private readonly UndoManager.UndoType undoType;
        private readonly string description;
        /// <summary>
        /// Type-specific payload read by UndoRedo: one move vector or a vector list, rotation or
        /// mirroring data, a matrix, one reshape record or a list of them, changed-foil data, or
        /// dropped-material data.
        /// </summary>
        private readonly object data;

        public UndoRedoEntry(UndoManager undoManager, UndoManager.UndoType type, string desc, object data)
        {
            // Only the manager is checked, because UndoRedo reads the document to replay against
            // from it.
            if (undoManager == null) throw new BaseArgumentNullException("undoManager");

            this.undoManager = undoManager;
            undoType = type;
            description = desc;
            this.data = data;

            clonedObjStack = new Stack();
            objStack = new Stack();
        }

        public Stack ObjStack { get { return objStack; } }
        public Stack ClonedObjStack { get { return clonedObjStack; } }
        public UndoManager.UndoType TheType { get { return undoType; } }
        public string Description { get { return description; } }
        public object Data { get { return data; } }

        /// <summary>
        /// Collects the distinct, non-null foils of the object entries, walking objStack from the
        /// top; guid entries add nothing. UndoRedo uses the result to scope the replacement of
        /// Changed entries.
        /// </summary>
        private BaseObjectCollList GetFoilsOfStackedObjects()
        {
            BaseObjectCollList foils = new BaseObjectCollList(1);
            foreach (Object item in this.objStack)
            {
                BaseObject obj = item as BaseObject;
                if (obj != null)
                {
                    if (obj.Foil != null && !foils.Contains(obj.Foil))
                    {
                        foils.Add(obj.Foil);
                    }
                }
            }
            return foils;
        }

        #region Memory management helper methods

        /// <summary>
        /// Rebuilds the stack without any entry whose guid matches the referenced object, whether
        /// the entry is an object or a guid. empty reports whether nothing survived. Example: with
        /// entries A, g, A from the top, where g belongs to another object, removing A leaves only
        /// g.
        /// </summary>
        private static void RemoveReferencedEntries(Stack stack, IBaseObject referencedObject, out bool empty)
        {
            // Copying to an array lists the entries from top to bottom, so the array is reversed
            // before pushing to keep the surviving entries in their original order.
            var stackArray = new Object[stack.Count];
            stack.CopyTo(stackArray, 0);
            Array.Reverse(stackArray);
            stack.Clear();
            foreach (var undoRedoObj in stackArray)
            {
                BaseObject obj = undoRedoObj as BaseObject;
                if (obj != null)
                {
                    if (obj.ObjectGuid != referencedObject.ObjectGuid)
                    {
                        stack.Push(obj);
                    }
                }
                else
                {
                    // Any entry that is not a BaseObject must be a boxed Guid here, otherwise the
                    // unboxing cast throws.
                    Guid objGuid = (Guid)undoRedoObj;
                    if (objGuid != referencedObject.ObjectGuid)
                    {
                        stack.Push(objGuid);
                    }
                }
            }
            // Measured after the rebuild, so a stack that was empty to begin with also reports
            // empty.
            empty = stack.Count == 0;
        }

        #endregion

        public void Clear(bool disposing, bool isUndo)
        {
            clonedObjStack.Clear();
            objStack.Clear();
        }

        public void DeleteAllReferencedEntries(BaseObject obj, out bool empty)
        {
            bool empty1, empty2;
            // empty comes out true only when both stacks end up with no entries.
            RemoveReferencedEntries(objStack, obj, out empty1);
            RemoveReferencedEntries(clonedObjStack, obj, out empty2);
            empty = (empty1 && empty2);
        }

        /// <summary>
        /// Swaps each object entry in objStack for the instance in affectedObjects that has the
        /// same guid, so a later replay uses that instance. Objects with no match stay as they are,
        /// and clonedObjStack is left alone.
        /// </summary>
        public void ChangeAffectedObjects(BaseObjectCollList affectedObjects)
        {
            if (affectedObjects == null || affectedObjects.Count == 0) return;

            // CopyTo fills the array from the top of the stack down.
            var array = Array.CreateInstance(typeof(object), objStack.Count);
            objStack.CopyTo(array, 0);
            objStack.Clear();
            var entries = new ArrayList();

            foreach (Object item in array)
            {
                BaseObject obj = item as BaseObject;
                if (obj != null)
                {
                    Guid objGuid = obj.ObjectGuid;
                    foreach (IBaseObject baseObject in affectedObjects)
                    {
                        // Each affected item is cast to BaseObject, so every element of the list
                        // must be one.
                        var foundObj = (BaseObject)baseObject;
                        if (objGuid == foundObj.ObjectGuid)
                        {
                            obj = foundObj;
                            break;
                        }
                    }
                    entries.Add(obj);
                }
                else
                {
                    Guid objGuid = (Guid)item;
                    // Guid entries survive the rebuild unless they equal Guid.Empty.
                    if (objGuid != Guid.Empty) entries.Add(objGuid);
                }
            }
            // The list is in top-first order, so pushing from its end back to its start restores
            // the original stack order.
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                BaseObject obj = entries[i] as BaseObject;
                if (obj != null)
                {
                    objStack.Push(obj);
                }
                else if (entries[i] != null && entries[i] is Guid)
                {
                    Guid objGuid = (Guid)entries[i];
                    if (objGuid != Guid.Empty) objStack.Push(objGuid);
                }
            }
        }

        #region Undo/Redo

        /// <summary>
        /// The object that stands now for a stacked group or group member: a group that undo or
        /// redo has made anew since is found as the outermost group of its first plain member.
        /// </summary>
        private static IBaseObject Current(IBaseObject member)
        {
            // Each group on the path must have at least one member. Example: group G holds
            // subgroup H, whose first member is plain P. The loop walks G and H and stops at P,
            // and the result is P.Group. A member that is not a group is returned unchanged.
            IBaseObject first = member;
            while (first is BGroup group) first = group.BaseObjectList[0];
            return member is BGroup ? first.Group : member;
        }

        /// <summary>
        /// Replays the entry as an undo when isUndo is true and as a redo otherwise. It returns the
        /// objects that GetUndoRedoObjects added, or null when the manager has no document. Both
        /// stacks are popped together, top first, count times, so the replay consumes the entries.
        /// </summary>
        public BaseObjectCollList UndoRedo(bool isUndo)
        {
            #region Prepare for undo/redo

            Document doc = undoManager.Document;
            if (doc is null) return null;

            var clonedForList = new BaseObjectCollList(objStack.Count);
            int count = objStack.Count;
            // dataIndex starts at the last position and drops by one for every popped entry,
            // because the top of the stack is the object pushed last. It indexes vector and
            // reshape lists kept in push order. Example: A, B and C pushed with vectors v0, v1 and
            // v2; C pops first and gets v2.
            int dataIndex = count - 1;

            BaseObject objectOnStack = null;
            BaseObject clonedObj = null;
            BaseObject objInDoc;

            BaseObjectCollList insertedObjects = null;
            BaseObjectCollList deletedObjects = null;
            BaseObjectCollList movedObjects = null;
            BaseObjectCollList changedFoil = null;
            Vector3List moveVectors = null;

            BaseObjectEventDataRotated rotationData = null;
            BaseObjectEventDataMirrored mirroringData = null;
            Matrix4 transformation = null;
            List<BaseObjectEventDataReshaped> reshapeData = null;
            BaseObjectEventDataChangedFoil changedFoilData = null;

            // Only the collections that the type's batch step needs are created here; all the
            // others stay null.
            switch (undoType)
            {
                case UndoManager.UndoType.Inserted:
                    insertedObjects = new BaseObjectCollList(count);
                    break;

                case UndoManager.UndoType.Deleted:
                    deletedObjects = new BaseObjectCollList(count);
                    break;

                case UndoManager.UndoType.Moved:
                    movedObjects = new BaseObjectCollList(count);
                    moveVectors = new Vector3List();
                    break;

                case UndoManager.UndoType.Rotated:
                    movedObjects = new BaseObjectCollList(count);
                    rotationData = data as BaseObjectEventDataRotated;
                    break;

                case UndoManager.UndoType.Mirrored:
                    movedObjects = new BaseObjectCollList(count);
                    mirroringData = data as BaseObjectEventDataMirrored;
                    break;

                case UndoManager.UndoType.Reshaped:
                    movedObjects = new BaseObjectCollList(count);
                    reshapeData = new List<BaseObjectEventDataReshaped>();
                    break;

                case UndoManager.UndoType.Transformed:
                    movedObjects = new BaseObjectCollList(count);
                    transformation = data as Matrix4;
                    break;

                case UndoManager.UndoType.ChangedFoil:
                    changedFoil = new BaseObjectCollList(1);
                    changedFoilData = data as BaseObjectEventDataChangedFoil;
                    break;
            }

            BaseObjectCollList affectedObjects = null;

            // The flag returned here decides, in the finally block, whether views are enabled
            // again afterwards.
            bool enabledVMans = doc.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

            #endregion

            try
            {
                // Changed entries are bracketed by InitializeUndoReplaceObjects here and
                // FinalizeUndoReplaceObjects after the loop, limited to the foils of the stacked
                // objects.
                if (undoType == UndoManager.UndoType.Changed)
                {
                    BaseObjectCollList foils = GetFoilsOfStackedObjects();
                    affectedObjects = doc.InitializeUndoReplaceObjects(foils);
                }

                UndoRedoData undoRedoData = new UndoRedoData(isUndo, this);
                // The document is notified before any object is touched.
                doc.OnUndoRedo(undoRedoData);

                // iterate over all saved changes
                for (int index = 0; index < count; index++)
                {
                    Guid guid;
                    if (undoType == UndoManager.UndoType.Moved ||
                        undoType == UndoManager.UndoType.Rotated ||
                        undoType == UndoManager.UndoType.Mirrored ||
                        undoType == UndoManager.UndoType.Reshaped ||
                        undoType == UndoManager.UndoType.Transformed ||
                        undoType == UndoManager.UndoType.ChangedFoil)
                    {
                        // For guid-based types both stacks hold the same guid, so the objStack
                        // copy is thrown away and only the clone stack's guid is looked up.
                        _ = (Guid)objStack.Pop();
                        guid = (Guid)clonedObjStack.Pop();
                        objInDoc = doc.FindBaseObjectByGuid(guid) as BaseObject;
                        // An object that is no longer in the document is skipped for every
                        // guid-based type; dataIndex still counts its position down.
                        if (objInDoc is null) { dataIndex--; continue; }
                    }
                    else
                    {
                        // Object-based types hold the recorded object and its partner. The
                        // partner's guid locates the current instance, which is null if the object
                        // has left the document.
                        objectOnStack = (BaseObject)objStack.Pop();
                        clonedObj = (BaseObject)clonedObjStack.Pop();
                        // Get the instance of the referenced object from the document (if it is contained)
                        objInDoc = doc.FindBaseObjectByGuid(clonedObj.ObjectGuid) as BaseObject;
                    }

                    #region Iterate over saved changes of this type and execute them
                    switch (undoType)
                    {
                        #region Inserted, Deleted

                        case UndoManager.UndoType.Inserted:
                            // Inserted objects still in the document are collected for UndoRemove
                            // after the loop. The continue skips the replace step below, as it
                            // does for every handled type.
                            if (objInDoc is null) continue;
                            insertedObjects.Add(objInDoc);
                            continue;

                        case UndoManager.UndoType.Deleted:
                            // The recorded object itself is collected, not a document lookup, and
                            // ReInsertDeletedObjects receives it after the loop.
                            deletedObjects.Add(objectOnStack);
                            continue;

                        case UndoManager.UndoType.GroupObjects:
                            // Undo ungroups whatever group stands for the recorded one now. Redo
                            // regroups the current instances of its members on the group's foil,
                            // and falls back to OldFoil when Foil is null.
                            if (objectOnStack is BGroup)
                            {
                                var grp = objectOnStack as BGroup;
                                if (isUndo) doc.UngroupObjects(Current(grp) as BGroup, true, Document.UndoMode.None);
                                else doc.GroupObjects(objectOnStack.Foil ?? objectOnStack.OldFoil, new BaseObjectCollList(grp.BaseObjectList.Select(Current).ToArray()), true, Document.UndoMode.None);
                            }
                            continue;

                        case UndoManager.UndoType.UngroupObjects:
                            // The reverse of GroupObjects: undo regroups and redo ungroups. Here
                            // the missing foil is looked up in the document by FoilGuid.
                            if (objectOnStack is BGroup)
                            {
                                var grp = objectOnStack as BGroup;
                                if (isUndo) doc.GroupObjects(objectOnStack.Foil ?? doc.FindBaseObjectByGuid(objectOnStack.FoilGuid) as BFoil, new BaseObjectCollList(grp.BaseObjectList.Select(Current).ToArray()), true,  Document.UndoMode.None);
                                else doc.UngroupObjects(Current(grp) as BGroup, true, Document.UndoMode.None);
                            }
                            continue;

                        case UndoManager.UndoType.MaterialDropped:
                            // Without dropped-material data the object is skipped. On undo the
                            // partner's references are reattached, and then its undo objects join
                            // the result.
                            if (data is null || !(data is BaseObjectEventDroppedMaterial)) continue;
                            doc.UndoReplaceMaterialOnBaseObject(objInDoc, data as BaseObjectEventDroppedMaterial, isUndo);
                            if (isUndo)
                            {
                                clonedObj.ReAttachReferences();
                            }
                            clonedObj.GetUndoRedoObjects(clonedForList);
                            continue;

                        case UndoManager.UndoType.TextureDropped:
                            // Same flow as the material case, but through the texture replace
                            // call.
                            if (data is null || !(data is BaseObjectEventDroppedMaterial)) continue;
                            doc.UndoReplaceTextureOnBaseObject(objInDoc, data as BaseObjectEventDroppedMaterial, isUndo);
                            if (isUndo)
                            {
                                clonedObj.ReAttachReferences();
                            }
                            clonedObj.GetUndoRedoObjects(clonedForList);
                            continue;

                            #endregion

                            #region Moved, Rotated, Mirrored, Transformed, Reshaped

                        case UndoManager.UndoType.Moved:
                            // Moved data is either one vector applied to each object right away,
                            // or a list with one vector per object. List entries are collected and
                            // applied in one batch after the loop. Undo uses the inverted vector.
                            var moveVector = data as Vector3;
                            var moveVectorList = data as Vector3List;
                            if (moveVector != null)
                            {
                                if (isUndo) doc.MoveObject(objInDoc, moveVector.Inverted(), false);
                                else doc.MoveObject(objInDoc, moveVector, false);
                            }
                            else if (moveVectorList != null && dataIndex >= 0)
                            {
                                movedObjects.Add(objInDoc);
                                if (isUndo) moveVectors.Add(moveVectorList[dataIndex].Inverted());
                                else moveVectors.Add(moveVectorList[dataIndex]);
                                dataIndex--;
                            }
                            continue;

                        case UndoManager.UndoType.Rotated:
                            // Rotation, mirroring and transformation only collect objects here,
                            // and they are skipped when their data is missing. The actual change
                            // happens once for all objects after the loop.
                            if (rotationData is null) continue;
                            if (isUndo) objInDoc.ReAttachReferences(); // ReAttach all references (=> undo does not work else)
                            movedObjects.Add(objInDoc);
                            continue;

                        case UndoManager.UndoType.Mirrored:
                            if (mirroringData is null) continue;
                            movedObjects.Add(objInDoc);
                            if (isUndo) objInDoc.ReAttachReferences();
                            continue;

                        case UndoManager.UndoType.Transformed:
                            if (transformation is null) continue;
                            movedObjects.Add(objInDoc);
                            if (isUndo) objInDoc.ReAttachReferences();
                            continue;

                        case UndoManager.UndoType.Reshaped:
                            if (data is null) continue;
                            // As with Moved, one reshape record is applied to each object right
                            // away, while a list holds one record per object in push order and is
                            // collected for ReshapeObjects. Undo builds the reverse record by
                            // swapping the new and old geometry.
                            var reshapedData = data as BaseObjectEventDataReshaped;
                            var reshapedGeometries = data as List<BaseObjectEventDataReshaped>;
                            if (reshapedData != null)
                            {
                                if (isUndo)
                                {
                                    var reshapeBack = new BaseObjectEventDataReshaped(reshapedData.newGeo, reshapedData.oldGeo);
                                    doc.ReshapeObject(objInDoc, reshapeBack, false);
                                }
                                else
                                {
                                    doc.ReshapeObject(objInDoc, reshapedData, false);
                                }
                            }
                            else if (reshapedGeometries != null && dataIndex >= 0)
                            {
                                movedObjects.Add(objInDoc);
                                if (isUndo)
                                {
                                    var reshapeBack = new BaseObjectEventDataReshaped(reshapedGeometries[dataIndex].newGeo, reshapedGeometries[dataIndex].oldGeo);
                                    reshapeData.Add(reshapeBack);
                                }
                                else
                                {
                                    reshapeData.Add(reshapedGeometries[dataIndex]);
                                }
                                dataIndex--;
                            }
                            continue;
                        #endregion

                        #region Changed Foil

                        case UndoManager.UndoType.ChangedFoil:
                            // Objects change foil one by one through a reused single-item list.
                            // The target foil is the old one on undo and the new one on redo,
                            // found by guid.
                            if (changedFoilData is null || changedFoil is null || objInDoc is null) continue;
                            changedFoil.Clear();
                            changedFoil.Add(objInDoc);
                            var foil = doc.FindBaseObjectByGuid(isUndo ? changedFoilData.oldFoilGuid : changedFoilData.newFoilGuid) as BFoil;
                            doc.ChangeObjectFoil(changedFoil, foil, false);
                            continue;
                            #endregion
                    }

                    // if objects were changed (eg. merge paths) => replace instance with changed object
                    if (objInDoc != null)
                    {
                        // Only types without a case above reach this point, Changed among them.
                        // The document instance is replaced by the recorded clone, and on undo the
                        // clone's references are reattached.
                        doc.UndoChangeReplaceObject(objInDoc, clonedObj);
                        if (isUndo)
                        {
                            clonedObj.ReAttachReferences();
                        }
                    }
                    // Runs even when the object has left the document, so its clone still adds its
                    // undo objects to the result.
                    clonedObj.GetUndoRedoObjects(clonedForList);
                    #endregion
                }

                #region Set objects after undo/redo

                // Batch step: each type's collected list is applied with a single document call.
                switch (undoType)
                {
                    case UndoManager.UndoType.Inserted:
                        doc.UndoRemove(insertedObjects);
                        break;
                    case UndoManager.UndoType.Deleted:
                        doc.ReInsertDeletedObjects(deletedObjects);
                        break;
                    case UndoManager.UndoType.Changed:
                        if (affectedObjects != null) doc.FinalizeUndoReplaceObjects(affectedObjects);
                        break;
                    case UndoManager.UndoType.Moved:
                        // Objects and their vectors were gathered from the top of the stack down;
                        // reversing both restores the order in which they were recorded.
                        movedObjects.Reverse();
                        moveVectors.Reverse();
                        doc.MoveObjects(movedObjects, moveVectors, false);
                        break;
                    case UndoManager.UndoType.Rotated:
                        // Reversed for the same reason as Moved. Undo negates the angle,
                        // Transformed inverts the matrix, and mirroring uses the same call in both
                        // directions.
                        movedObjects.Reverse();
                        if (rotationData != null)
                        {
#pragma warning disable 618 // Call of obsolete RotateObjects method. Since we need to save instances for "from" and "to" phase, there is no new method.
                            if (isUndo) doc.RotateObjects(movedObjects, rotationData.Center, rotationData.Axis, -rotationData.Angle, false);
                            else doc.RotateObjects(movedObjects, rotationData.Center, rotationData.Axis, rotationData.Angle, false);
#pragma warning restore 618
                        }
                        break;
                    case UndoManager.UndoType.Mirrored:
                        movedObjects.Reverse();
                        if (mirroringData != null)
                        {
                            doc.MirrorObjects(movedObjects, mirroringData.Center, mirroringData.MirrorAxis, mirroringData.Axis, false);
                        }
                        break;
                    case UndoManager.UndoType.Transformed:
                        movedObjects.Reverse();
                        if (transformation != null)
                        {
                            if (isUndo) doc.TransformObjects(movedObjects, transformation.Inverse(), false);
                            else doc.TransformObjects(movedObjects, transformation, false);
                        }
                        break;
                    case UndoManager.UndoType.Reshaped:
                        // Objects and reshape records were added in step in pop order and are
                        // passed unreversed, so they still pair up.
                        doc.ReshapeObjects(movedObjects, reshapeData, false);
                        break;
                }
                #endregion

            }
            finally
            {
                // Runs even if the replay throws, so the views are not left disabled by an
                // exception.
                if (enabledVMans)
                    doc.EnableAllViewMans(true);
            }
            // Only the dropped-material types and the types that reach the replace step add to
            // this list; guid-based types add nothing.
            return clonedForList;
        }

        #endregion

        /// <summary>
        /// Records one object in the shape UndoRedo expects for this entry's type. Geometric and
        /// foil types store only the guid on both stacks, because the replay finds the live object
        /// and takes the change from data. Inserted, Deleted and the dropped-material types store
        /// the object itself on both stacks.
        /// </summary>
        public void AddElement(BaseObject obj)
        {
            BaseObject clonedObj = null;
            switch (undoType)
            {
                case UndoManager.UndoType.Moved:
                case UndoManager.UndoType.Rotated:
                case UndoManager.UndoType.Mirrored:
                case UndoManager.UndoType.Transformed:
                case UndoManager.UndoType.Reshaped:
                case UndoManager.UndoType.ChangedFoil:
                    objStack.Push(obj.ObjectGuid);
                    clonedObjStack.Push(obj.ObjectGuid);
                    return;
                case UndoManager.UndoType.Inserted:
                case UndoManager.UndoType.Deleted:
                case UndoManager.UndoType.MaterialDropped:
                case UndoManager.UndoType.TextureDropped:
                    break;
                case UndoManager.UndoType.Changed:
                default:
                    // Other types, Changed among them, keep a clone that is detached from its
                    // references and copies the object's selection state. The replay swaps this
                    // clone back into the document.
                    clonedObj = (BaseObject)obj.CloneUndo();
                    clonedObj.DrawingPriority = 1;
                    clonedObj.DetachReferences();
                    clonedObj.IsSelected = obj.IsSelected;
                    break;
            }
            objStack.Push(obj);
            clonedObjStack.Push(clonedObj ?? obj);
        }

        public void AddOneElement(BaseObject obj, Stack stack)
        {
            // Pushes onto the given stack without a partner entry, so the caller has to keep the
            // two stacks in step.
            stack.Push(obj);
        }

        public void AddOneElement(Guid guid, Stack stack)
        {
            // Same as the object overload, but the entry is a boxed Guid.
            stack.Push(guid);
        }
    }
}
