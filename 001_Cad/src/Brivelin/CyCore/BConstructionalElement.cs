/*
 * Base for building elements whose geometry is a list of solids, with a cached 3D scene node,
 * lazily derived 2D face polygons and a list of locked materials kept in step with that geometry.
 * Move, Rotate and Transform apply to the solids, the face polygons and any cached node together,
 * so none of them needs rebuilding afterwards. At this level serialization adds only material
 * GUIDs, and OnReconstructReferences turns them back into materials. Mutator objects registered on
 * the element can hide it when they enclose its bounds. They can also cut its solids with a
 * subtraction solid or a plane in DoMutation, which then drops the cached views and reinserts the
 * element.
 */
namespace Brivelin.CyCore {
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  using Brivelin.CyCore.Collections;
  using Brivelin.CyCore.Hatchures;
  using Brivelin.CyCore.V2D;
  using Brivelin.CyGUI.Drawing;
  using Brivelin.CyMath;
  using Brivelin.CyMath.Collections;
  using Brivelin.CyMath.Geo3D;
  using Brivelin.CyMath.Util;
  using Brivelin.CySolid;
  using Brivelin.CySolid.Collections;
  using Brivelin.CyUtil;
  using Brivelin.CyUtil.Serialization;
  using Brivelin.CyVisu.Collections;
  using Brivelin.CyVisu.Public;

  /// <summary>
  /// Serialized through the GetObjectData and serialization-constructor pair; the solids are not
  /// written by this class, so a deserialized element starts with empty geometry.
  /// </summary>
  [Serializable]
  public abstract class BConstructionalElement : BaseObject, IToggleOffsetProvider, IMutatorTarget {
    #region Constructors, Destructor
    /// <summary>
    /// CTor
    /// </summary>
    /// <param name="document"></param>
    protected BConstructionalElement(Document document) : base(document) {
      // A new element starts with empty solid, polygon and material collections, so later loops
      // over them do not meet null.
      solids = new SolidCollList();
      solidFacePolys = new Poly3ExList();
      visualizationMaterials = new MaterialList();
    }

    /// <summary>
    /// Copyconstructor
    /// </summary>
    /// <param name="baseConstructionalElementCopy"></param>
    protected BConstructionalElement(BConstructionalElement baseConstructionalElementCopy)
      : base(baseConstructionalElementCopy) {

      // Solid copying is guarded: if Copy throws, the copy gets an empty solid list instead of
      // failing the whole constructor.
      try {
        if (baseConstructionalElementCopy.solids != null) {
          solids = baseConstructionalElementCopy.solids.Copy();
        }
      } catch {
        solids = new SolidCollList();
      }

      if (baseConstructionalElementCopy.solidFacePolys != null) {
        solidFacePolys = baseConstructionalElementCopy.solidFacePolys.Copy();
      }

      // copy reference to material
      if (baseConstructionalElementCopy.visualizationMaterials != null) {
        visualizationMaterials = baseConstructionalElementCopy.visualizationMaterials.Copy();
      }

      // The copy never shares the source's scene node; it builds its own on the first
      // GetVisualizationObject call.
      visualizationObject = null;
    }

    /// <summary>
    /// CTor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected BConstructionalElement(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // Geometry is not read from the stream, so both lists start empty; the stored material GUIDs
      // are resolved to materials later in OnReconstructReferences.
      solids = new SolidCollList();
      solidFacePolys = new Poly3ExList();
      materialGuids = (GuidCollList) info.GetValue("MaterialGuids", typeof(GuidCollList));
      visualizationObject = null;
    }

    // disposing 
    protected override void Dispose(bool disposing) {
      // Guarded by disposed, so repeated calls skip the cleanup here, while base.Dispose still
      // runs on each call from the finally block.
      try {
        // normal Dispose() are at any time allowed
        if (!disposed) {
          if (disposing) {
            // If a scene node is cached, passing true also unlocks and clears the material list,
            // so the loop below only finds materials when no node was cached.
            DisposeVisualizationObject(true);

            if (visualizationMaterials != null) {
              for (int i = 0; i < visualizationMaterials.Count; i++) {
                if (visualizationMaterials[i] != null) {
                  // Materials carry LockDispose while the element uses them; the lock is lifted
                  // just before the scene manager is asked to dispose each one.
                  visualizationMaterials[i].LockDispose = false;
                  SceneManager.DisposeMaterial(visualizationMaterials[i]);
                  visualizationMaterials[i] = null;
                }
              }

              visualizationMaterials = null;
            }

            // Solids are disposed only on the explicit disposing path.
            foreach (Solid solid in solids) {
              solid.Dispose();
            }
          }

          disposed = true;
        }
      } finally {
        base.Dispose(disposing);
      }
    }
    #endregion

    #region graphics stuff
    #region copy, reconstruct and update
    /// <summary>
    /// Does nothing at this level; cached views are dropped in UpdateRepresentation instead.
    /// </summary>
    public override void UpdateModified(BaseObjectEventArgs eventArgs) {
    }

    public override void Delete(bool createUndoEntry) {
      base.Delete(createUndoEntry);
      // Runs after the base deletion and disposes all solids and clears the face polygons.
      ClearSolidGeometry();
    }
    #endregion

    #region Tranformations
    /// <summary>
    /// Return true if the object can be modified
    /// </summary>
    /// <param name="modification"></param>
    /// <returns></returns>
    public override bool IsMutableBy(Modifications modification) {
      return true;
    }

    /// <summary>
    /// Moves the object
    /// </summary>
    /// <param name="translation"></param>
    public override void Move(Vector3 translation, bool createUndoEntry) {
      // The base moves the element's own placement; the loops then move the solids, the cached
      // face polygons and any cached scene node by the same vector, so all three stay aligned
      // without a rebuild.
      base.Move(translation, createUndoEntry);

      foreach (Solid solid in solids) {
        solid.Translate(translation);
      }

      foreach (Poly3Ex poly in solidFacePolys) {
        poly.Translate(translation);
      }

      if (visualizationObject != null) {
        visualizationObject.TransformControl.MoveBy(translation);
      }
    }


    /// <summary>
    /// Rotates the object
    /// </summary>
    /// <param name="center"></param>
    /// <param name="axis"></param>
    /// <param name="angle"></param>
    public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry) {
      // Same three targets as Move, each rotated by angle about the axis through center.
      base.Rotate(center, axis, angle, createUndoEntry);

      foreach (Solid solid in solids) {
        solid.Rotate(center, axis, angle);
      }

      foreach (Poly3Ex poly in solidFacePolys) {
        poly.Rotate(center, axis, angle);
      }

      if (visualizationObject != null) {
        visualizationObject.TransformControl.Rotate(center, axis, angle);
      }
    }

    /// <summary>
    /// Mirrors the object along a line
    /// </summary>
    /// <param name="center"></param>
    /// <param name="axis"></param>
    public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry) {
      base.Mirror(center, axis, createUndoEntry);
    }

    /// <summary>
    /// Mirrors the object over a plane
    /// </summary>
    /// <param name="plane"></param>
    public override void Mirror(Plane plane, bool createUndoEntry) {
      base.Mirror(plane, createUndoEntry);
    }


    /// <summary>
    /// Transforms the object
    /// </summary>
    /// <param name="matrix"></param>
    public override void Transform(Matrix4 matrix, bool createUndoEntry) {
      // The matrix is applied to solids and face polygons; the scene node's transform is read,
      // combined with the matrix and written back.
      base.Transform(matrix, createUndoEntry);

      foreach (Solid solid in solids) {
        solid.Transform(matrix);
      }

      foreach (Poly3Ex poly in solidFacePolys) {
        poly.Transform(matrix);
      }

      if (visualizationObject != null) {
        Transform3D t3d = visualizationObject.TransformControl.GetTransform();
        t3d.Transform(matrix);
        visualizationObject.TransformControl.SetTransform(t3d); // DO NOT FORGET!!!
      }
    }

    #endregion

    #region 2D visualization
    /// <summary>
    /// Inserts the 2D visualization of the object into the viewMan
    /// CALLED WITHIN Viewman, DO NOT USE!!!!
    /// </summary>
    /// <param name="viewMan"></param>
    public override void Insert2DRep(ViewMan2D viewMan) {
      // An element fully enclosed by a mutator contributes nothing to any 2D view.
      if (IsInvisibleByMutator()) {
        return;
      }

      try {
        // Top views get the default hatch fill and every other view the plain default fill; both
        // go to the overridable InsertSolid2DRep.
        HatchFillProperties f = viewMan is ViewManTopView ? HatchFillProperties.DefaultHatch : HatchFillProperties.Default;
        InsertSolid2DRep(viewMan, LineProperties.Default, f);
      } catch (Exception e) {
        // Exceptions are logged, not rethrown, so a failure leaves this element out of the view
        // without stopping the caller.
        Logging.Log(this, e);
      }
    }

    /// <summary>
    /// Non-virtual worker that derived overrides of InsertSolid2DRep can call to get the standard
    /// drawing.
    /// </summary>
    protected void BConstructionalElementInsertSolid2DRep(ViewMan2D viewMan, LineProperties lineProperties, HatchFillProperties fillProperties) {      
      try {
        // Section views insert each solid with its own fill from GetSolidFillProperties; the
        // fillProperties argument is used only for the other views.
        if (viewMan is ViewManSection) {
          foreach (Solid solid in solids) {
            HatchFillProperties solidFillProperties;
            GetSolidFillProperties(solid, out solidFillProperties);
            ((ViewManSection)viewMan).InsertSolid(this, solid, lineProperties, solidFillProperties, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, drawingPriority);
          }
        } else {
          // Face polygons are a lazy cache: built from the solids on the first non-section draw
          // and reused until ClearSolidGeometry or DoMutation clears them. With no solids the list
          // stays empty and this check runs again on the next draw.
          if (solidFacePolys.Count <= 0) {
            foreach (Solid solid in solids) {
              solidFacePolys.AddRange(solid.FacesPolys());
            }
          }

          viewMan.InsertPoly3ExList(this, solidFacePolys, lineProperties, fillProperties, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, drawingPriority);
        }
      } catch (Exception e) {
        Logging.Log(this, e);
      }
    }

    // overridable function
    public virtual void InsertSolid2DRep(ViewMan2D viewMan, LineProperties lineProperties, HatchFillProperties fillProperties) {
      if (IsInvisibleByMutator()) {
        return;
      }

      BConstructionalElementInsertSolid2DRep(viewMan, lineProperties, fillProperties);
    }
    #endregion

    #region 3D visualization
    /// <summary>
    /// Inserts the 3D visualization of the object into the viewMan
    /// CALLED WITHIN Viewman, DO NOT USE!!!!
    /// </summary>
    /// <param name="viewMan"></param>
    public override void Insert3DRep(ViewMan3D viewMan) {
      if (IsInvisibleByMutator()) {
        return;
      }

      try {
        // Builds and caches the scene node if needed, then copies the current selection and
        // highlight state onto it before insertion.
        ISceneNode sn = GetVisualizationObject();
        if (sn != null) {
          sn.Selected = objectSelected;
          sn.Highlighted = objectHighlighted;

          viewMan.InsertVisualizationObject(this, sn);
        }

      } catch (Exception e) {
        Logging.Log(this, e);
      }
    }

    public override void UpdateRepresentation(ViewMan viewMan) {
      base.UpdateRepresentation(viewMan);
      // Drops only the scene node and keeps the materials locked, so the next
      // GetVisualizationObject rebuilds the node from the current solids.
      DisposeVisualizationObject(false);
    }
    #endregion

    #region Reconstruction
    public override void OnReconstructReferences() {
      base.OnReconstructReferences();

      // Replaces the material list outright; each material added is set to LockDispose so it stays
      // in use when DisposeVisualizationObject(false) drops the node.
      visualizationMaterials = new MaterialList();

      // reestablish references to existing materials
      if (materialGuids.Count > 0) {
        foreach (Guid materialGuid in materialGuids) {
          // GUIDs that cannot be found are skipped, so a loaded element can end up with fewer
          // materials than it saved, or none.
          IMaterial material = SceneManager.FindMaterial(Util.GetFixedUpGuid(materialGuid));
          if (material != null) {
            material.LockDispose = true;
            visualizationMaterials.Add(material);
          }
        }
      } else {
        // With no stored GUIDs a single base material is created, so the list is never empty after
        // this branch.
        IMaterial material = SceneManager.CreateBaseMaterial();
        material.LockDispose = true;
        visualizationMaterials.Add(material);
      }
    }
    #endregion

    /// <summary>
    /// Forces a rebuild: the cached node is dropped with its materials kept, and a new node is
    /// built from the solids.
    /// </summary>
    public virtual ISceneNode CreateVisualizationObject() {
      DisposeVisualizationObject(false);
      return GetVisualizationObject();
    }

    /// <summary>
    /// Lazily builds one group node tagged with the element's GUID, with one child per solid built
    /// with the read-only material view; the node is locked until DisposeVisualizationObject
    /// unlocks it.
    /// </summary>
    public virtual ISceneNode GetVisualizationObject() {
      if (visualizationObject == null) {
        IGroupNode gn = SceneManager.CreateGroupNode();
        gn.GUID = ObjectGuid;

        foreach (Solid solid in solids) {
          ISceneNode sn = solid.VisualizationObject(VisualizationMaterials);
          gn.AddChild(sn);
        }

        visualizationObject = gn;
        gn.Selectable = true;
        gn.LockDispose = true;
      }

      return visualizationObject;
    }

    public virtual void DisposeVisualizationObject(bool disposeVisualizationMaterials) {
      // Does nothing when no node is cached. With disposeVisualizationMaterials false the
      // materials stay locked and in the list for the next node; with true they are unlocked and
      // the list is emptied.
      if (visualizationObject != null && visualizationMaterials != null) {
        foreach (IMaterial material in visualizationMaterials) {
          material.LockDispose = !disposeVisualizationMaterials;
        }

        visualizationObject.LockDispose = false;
        SceneManager.DisposeSceneNode(visualizationObject);
        visualizationObject = null;

        if (disposeVisualizationMaterials) {
          visualizationMaterials.Clear();
        }
      }
    }

    public void ClearVisualizationMaterials() {
      // Empties the material list through ClearAndDispose without touching the cached scene node.
      visualizationMaterials.ClearAndDispose();
    }
    #endregion

    #region solid stuff
    /// <summary>
    /// This is the method to construct the solid geometry.
    /// This function must be overridden by a derived class.
    /// </summary>
    public virtual void ConstructSolidGeometry() {
    }

    /// <summary>
    /// Called after the solid geometry has been serialized
    /// to initially build the visualization and group control.
    /// On a space document this method may be called again whenever the number of assigned levels changes.
    /// </summary>
    public virtual void OnReconstructSolidGeometry() {
    }

    /// <summary>
    /// clears the solids collection
    /// </summary>
    public void ClearSolidGeometry() {
      // Every solid is disposed before the list is cleared, and the face polygon cache is cleared
      // too, so the next 2D draw rebuilds it from the now empty list.
      foreach (Solid solid in solids) {
        solid.Dispose();
      }
      solids.Clear();

      if (solidFacePolys != null) {
        solidFacePolys.Clear();
      }
    }
    #endregion

    #region IMaterialInfo
    /// <summary>
    /// override this for customization
    /// </summary>
    public virtual void GetSolidFillProperties(Solid solid, out HatchFillProperties fillProps) {
      // Returns the solid's own fill when its MaterialInfo implements IMaterialInfo and has a
      // FillStyle; a null solid, another kind of material info or a null style all fall back to
      // HatchFillProperties.Empty.
      if (solid != null) {
        IMaterialInfo mi = (solid.MaterialInfo as IMaterialInfo);
        if (mi != null) {
          fillProps = mi.FillStyle;
          if (fillProps != null) {
            return;
          }
        }
      }
      fillProps = HatchFillProperties.Empty;
    }
    #endregion

    #region Access methods
    /// <summary>
    /// Access to visualization materials
    /// </summary>
    public IMaterialList VisualizationMaterials {
      get {
        // Callers get a read-only wrapper, so the list itself can only be changed inside this
        // class.
        return MaterialList.ReadOnly(visualizationMaterials);
      }
    }

    /// <summary>
    /// Access to geometry storage
    /// </summary>
    public virtual SolidCollList Solids {
      get {
        return solids;
      }
    }

    public virtual Poly3ExList FacesPolys {
      get {
        return solidFacePolys;
      }
    }
    #endregion

    #region Transparency
    public event EventHandler TransparentVisualizationChanged;

    public virtual bool TransparentVisualization {
      get {
        // Without a cached node the element reports opaque, and setting the value has no effect
        // and raises no event.
        return visualizationObject != null && visualizationObject.Transparent;
      }
      set {
        bool changed = false;
        if (visualizationObject != null) {
          changed = (visualizationObject.Transparent != value);
          visualizationObject.Transparent = value;
        }

        // Raised only when the node's value actually changed, with this as sender and null event
        // arguments.
        if (changed && TransparentVisualizationChanged != null) {
          TransparentVisualizationChanged(this, null);
        }
      }
    }
    #endregion

    #region IToggleOffsetProvider Members
    /// <summary>
    /// Rebuilds materialGuids from the current materials on every save, so the stored list matches
    /// visualizationMaterials at that moment; the serialization constructor reads it back under the
    /// same key.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      if (materialGuids == null) {
        materialGuids = new GuidCollList();
      } else {
        materialGuids.Clear();
      }
      foreach (IMaterial m in visualizationMaterials) {
        this.materialGuids.Add(m.GUID);
      }

      info.AddValue("MaterialGuids", materialGuids);
    }

    public virtual bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification) {
      // Builds the scene node if none is cached, then works on its world bounds.
      ISceneNode sn = GetVisualizationObject();
      if (sn != null) {
        IBounds bounds = sn.WorldBounds;

        // Remove object offset
        Matrix4 matrix = transformation.Matrix;

        Vector3 scale = new Vector3();
        Vector3 shear = new Vector3();
        Vector3 roll = new Vector3();
        Vector3 move = new Vector3();
        // Splits the element's placement matrix into four components written into the vectors
        // passed in.
        Matrix4.Decompose(matrix, scale, shear, roll, move);

        Transform3D t3d = new Transform3D();
        t3d.Move(shear);
        bounds.InverseTransform(t3d);

        Vector3 min = bounds.BoxMin;
        Vector3 max = bounds.BoxMax;
        Vector3 center = bounds.SphereCenter;

        // Adds fourteen points: the eight box corners, then the middle taken from the bounding
        // sphere center placed on the min and max z faces, then on the y and x faces; with a box
        // from (0,0,0) to (2,4,6) and center (1,2,3) the z pair is (1,2,0) and (1,2,6).
        toggleOffsets.Add(new Vector3(min.x, min.y, min.z));
        toggleOffsets.Add(new Vector3(max.x, min.y, min.z));
        toggleOffsets.Add(new Vector3(max.x, max.y, min.z));
        toggleOffsets.Add(new Vector3(min.x, max.y, min.z));

        toggleOffsets.Add(new Vector3(min.x, min.y, max.z));
        toggleOffsets.Add(new Vector3(max.x, min.y, max.z));
        toggleOffsets.Add(new Vector3(max.x, max.y, max.z));
        toggleOffsets.Add(new Vector3(min.x, max.y, max.z));

        toggleOffsets.Add(new Vector3(center.x, center.y, min.z));
        toggleOffsets.Add(new Vector3(center.x, center.y, max.z));

        toggleOffsets.Add(new Vector3(center.x, min.y, center.z));
        toggleOffsets.Add(new Vector3(center.x, max.y, center.z));
        toggleOffsets.Add(new Vector3(min.x, center.y, center.z));
        toggleOffsets.Add(new Vector3(max.x, center.y, center.z));

        // The node's own snap points follow the fourteen bounds points; the method returns false
        // only when no node is available.
        sn.ExtractSnapPoints(toggleOffsets, false);

        return true;
      }

      return false;
    }

    public virtual void TransformToggleOffset(Vector3 toggleOffset) {
    }
    #endregion

    #region MutatorReference Members
    public virtual void AddMutatorReference(IMutatorObject mutatorObject) {
      // A null mutator is rejected; the list is created on first use and each mutator is stored
      // once, so repeated adds are ignored.
      if (mutatorObject == null) {
        throw new BaseArgumentNullException("mutatorObject");
      }

      if (mutatorReferences == null) {
        mutatorReferences = new List<IMutatorObject>(4);
      }

      if (!mutatorReferences.Contains(mutatorObject)) {
        mutatorReferences.Add(mutatorObject);
      }
    }

    public void RemoveMutatorReference(IMutatorObject mutatorObject) {
      if (mutatorReferences == null) {
        return;
      }
      // Passing null removes every mutator rather than failing.
      if (mutatorObject == null) {
        mutatorReferences.Clear();
        return;
      }

      mutatorReferences.Remove(mutatorObject);
    }

    // modify solids again
    public virtual void DoMutation() {
      // Reset first, so the flag only reports a cut made by this call.
      hasBeenMutated = false;

      // When no mutator intersects, the element is taken out of the views if some mutator encloses
      // it, and otherwise nothing changes.
      if (!IsIntersectedByMutator()) {
        if (IsInvisibleByMutator()) {
          objectDocument.ViewManRemove(this, false);
        }

        return;
      }

      if (mutatorReferences != null) {
        bool insertMutatare = false;

        // Combined bounds of all solids; when they are null or empty no mutator is applied.
        IBounds solidsBounds = GetBounds();
        if (solidsBounds == null || solidsBounds.Empty) {
          // no valid bounds
          return;
        }

        foreach (IMutatorObject mo in mutatorReferences) {
          // Only mutators that report Intersection cut the solids; enclosure is handled by hiding,
          // not cutting.
          if (mo.CheckBounds(solidsBounds) == BoundsIntersectionType.Intersection) {
            if (!insertMutatare) {
              // The element is removed from the views once, before its first cut, and reinserted
              // after all mutators have run.
              objectDocument.ViewManRemove(this, false);
              insertMutatare = true; // flag!
            }

            // SOLID
            Solid subtractionSolid = mo.GetSubtractionSolid();
            if (subtractionSolid != null) {
              IBounds subtractionSolidBounds = subtractionSolid.GetBounds();

              SolidCollList tmpSolidCollList = null;
              foreach (Solid solid in solids) {
                try {
                  IBounds solidBounds = solid.GetBounds();
                  // Solids whose bounds lie inside the subtraction solid's bounds are collected
                  // and removed after the loop, because the list cannot change while it is
                  // enumerated; solids that only overlap are cut by a clone of the subtraction
                  // solid.
                  if (subtractionSolidBounds.EnclosesBounds(solidBounds)) {
                    if (tmpSolidCollList == null) {
                      tmpSolidCollList = new SolidCollList();
                    }
                    tmpSolidCollList.Add(solid);
                  } else if (subtractionSolidBounds.IntersectsBounds(solidBounds)) {
                    Solid solidSubtraction = (Solid) subtractionSolid.Clone();
                    // The clone is used only if its volume exceeds 0.00001 and it passes the
                    // integrity test; it is disposed either way.
                    if (solidSubtraction.Volume() > 0.00001 && solidSubtraction.IntegrityTest) {
                      solid.Difference(solidSubtraction);
                    }
                    solidSubtraction.Dispose();
                  }
                } catch (BaseException) {
                } catch (Exception ex) {
                  // BaseException failures are skipped silently; other exceptions are logged, and
                  // the loop moves on to the next solid in both cases.
                  Logging.Log(this, ex);
                }
              }

              // The subtraction solid obtained from the mutator is disposed once all solids have
              // been processed.
              subtractionSolid.Dispose();

              if (tmpSolidCollList != null) {
                foreach (Solid s in tmpSolidCollList) {
                  solids.Remove(s);
                }
              }
            }

            // PLANE
            Plane subtractionPlane = mo.GetSubtractionPlane();
            if (subtractionPlane != null) {
              SolidCollList tmpSolidCollList = null;
              // Indexed loop because a cut solid is replaced in place at index i.
              for (int i = 0; i < solids.Count; ++i) {
                try {
                  IBounds solidBounds = solids[i].GetBounds();
                  Vector3 solidBoundsMin = solidBounds.BoxMin;
                  Vector3 solidBoundsMax = solidBounds.BoxMax;
                  // Solids whose box the plane encloses are collected and removed after the loop;
                  // boxes that cross the plane are split.
                  if (subtractionPlane.EnclosesBounds(solidBoundsMin, solidBoundsMax)) {
                    if (tmpSolidCollList == null) {
                      tmpSolidCollList = new SolidCollList();
                    }
                    tmpSolidCollList.Add(solids[i]);
                  } else if (subtractionPlane.IntersectsBounds(solidBoundsMin, solidBoundsMax)) {
                    Solid solidSubtraction = new Solid(solids[i]);
                    Solid solidSubtractionWanted = new Solid();
                    Solid solidSubtractionWanted2 = new Solid();
                    // Split writes the two parts into the two new solids; only the first part,
                    // solidSubtractionWanted, is kept and replaces the original, and the second is
                    // discarded.
                    solidSubtraction.Split(subtractionPlane, solidSubtractionWanted, solidSubtractionWanted2, CutModeFlag.UpperSplotches);
                    solidSubtraction.Dispose();
                    solidSubtractionWanted2.Dispose();
                    if (!solidSubtractionWanted.IsEmpty) {
                      // this should always be the case
                      solids[i].Dispose();
                      solids[i] = solidSubtractionWanted;
                    } else {
                      solidSubtractionWanted.Dispose();
                      // If the split leaves nothing to keep, the solid is removed only when its
                      // bounding sphere center lies on the plane's positive side; otherwise it
                      // stays unchanged.
                      if (subtractionPlane.GetPlaneSide(solidBounds.SphereCenter) == PlaneSide.PositiveSide) {
                        if (tmpSolidCollList == null) {
                          tmpSolidCollList = new SolidCollList();
                        }
                        tmpSolidCollList.Add(solids[i]);
                      }
                    }
                  }
                } catch (BaseException) {
                } catch (Exception ex) {
                  Logging.Log(this, ex);
                }
              }


              // Solids removed by the plane are also disposed here.
              if (tmpSolidCollList != null) {
                foreach (Solid s in tmpSolidCollList) {
                  solids.Remove(s);
                  s.Dispose();
                }
              }
            }
          }
        }

        // After any cut the flag is set and the cached scene node and face polygons are discarded,
        // so both are rebuilt from the cut solids; the element then goes back into the views.
        if (insertMutatare) {
          hasBeenMutated = true;
          DisposeVisualizationObject(false);
          solidFacePolys.Clear();
          objectDocument.ViewManInsert(this, false);
        }

      }
    }

    public virtual void RebuildForMutation() {
      // Delegates to ConstructSolidGeometry, which is empty at this level, so the solids are
      // regenerated only where a derived class overrides it.
      ConstructSolidGeometry();
    }

    /// <summary>
    /// Return bounds for every solid in the solid list
    /// virtual for customization
    /// </summary>
    public virtual IBounds GetBounds() {
      // Combined bounds of all solids; null only when the list itself is null.
      if (solids != null) {
        return solids.GetBounds();
      }
      return null;
    }

    /// <summary>
    /// Return true if the element is invisible because it is enclosed by one ore more mutators
    /// </summary>
    public virtual bool IsInvisibleByMutator() {
      if (mutatorReferences != null) {
        IBounds solidsBounds = GetBounds();
        if (solidsBounds == null || solidsBounds.Empty) {
          // no valid bounds
          return false;
        }

        foreach (IMutatorObject mo in mutatorReferences) {
          // True as soon as any one mutator encloses the combined bounds; no references, or null
          // or empty bounds, give false.
          if (mo.CheckBounds(solidsBounds) == BoundsIntersectionType.Enclosure) {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Return true if the element is intersected by one ore more mutators
    /// </summary>
    public virtual bool IsIntersectedByMutator() {
      if (mutatorReferences != null) {
        IBounds solidsBounds = GetBounds();
        if (solidsBounds == null || solidsBounds.Empty) {
          // no valid bounds
          return false;
        }

        foreach (IMutatorObject mo in mutatorReferences) {
          // Same pattern as IsInvisibleByMutator but matching Intersection, so an element that
          // mutators only enclose counts as not intersected.
          if (mo.CheckBounds(solidsBounds) == BoundsIntersectionType.Intersection) {
            return true;
          }
        }
      }

      return false;
    }
    #endregion

    #region fields
    /// <summary>
    /// Holds material GUIDs between the serialization constructor and OnReconstructReferences, and
    /// is rebuilt in GetObjectData.
    /// </summary>
    private GuidCollList materialGuids;
    // This field is null until a mutator reference is added.
    private IList<IMutatorObject> mutatorReferences;
    /// <summary>
    /// Set by DoMutation after it cut solids; also writable through HasBeenMutated.
    /// </summary>
    private bool hasBeenMutated = false;
    private bool disposed;
    #endregion

    //this is a constuctional element, so it constains building geometry
    protected SolidCollList solids;
    /// <summary>
    /// 2D cache derived from solids: the transforms keep it in step, while ClearSolidGeometry and
    /// DoMutation clear it.
    /// </summary>
    protected Poly3ExList solidFacePolys;

    #region graphics members			
    /// <summary>
    /// cached visualization object
    /// </summary>
    protected ISceneNode visualizationObject;

    /// <summary>
    /// visualization Material
    /// </summary>
    protected MaterialList visualizationMaterials;
    #endregion


    /// <summary>
    /// Returns the live list, or null when no mutator was ever added.
    /// </summary>
    public IList<IMutatorObject> MutatorReferences {
      get {
        return mutatorReferences;
      }
    }

    public bool HasBeenMutated {
      get {
        return hasBeenMutated;
      }
      set {
        hasBeenMutated = value;
      }
    }
  }
}
