namespace Cad.CyCore
{

  #region Using directives.

  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Cad.CyGUI.Drawing;
  using Cad.CyMath;
  using Cad.CyMath.Geo3D;
  using Cad.CyMath.HiddenLine;
  using Cad.CyVisu.Public;
  using Cad.CyMath.Collections;
  using Cad.CyCore.Hatchures;
  using Cad.CyCore.V2D;
  using Cad.CyCore.Shadowing;

  #endregion

  #region Class ViewDependentEntity.
  /// <summary>
  /// This class encapsulates all attributes of a view-dependent entity.
  /// </summary>
  /// <remarks>
  /// Currently, only meshes can be encapsulated by this class.
  /// The main task of the ViewManager is to create an instance of this class
  /// out of the mesh-related properties(i.e. mesh data, line properties, etc. ),
  /// and to submit it into the entity list. This ensures that none of the code
  /// which processes the entity list knows how the actual data is kept, but
  /// only the fact thar the entity list consists of instances of type
  /// ViewDependentEntity.
  /// </remarks>
  internal abstract class ViewDependentEntity
  {
    #region Public interface

    /// <summary>
    /// Constructor method intended to be used by derived classes..
    /// </summary>
    /// <param name="baseObject">Associated BaseObject</param>
    /// <param name="lineProps">The style properties of lines.</param>
    /// <param name="fillProps">The style properties of surfaces.</param>
    /// <param name="flags">The behavior of the associated object.</param>
    /// <param name="priority">The priority of the line properties.</param>
    protected ViewDependentEntity(BaseObject baseObject, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags flags, int priority)
    {
      // The references are stored as given, not copied.
      this.baseObject = baseObject;
      this.lineProps = lineProps;
      this.fillProps = fillProps;
      this.behaviorFlags = flags;
      this.priority = priority;
    }

    /// <summary>
    /// Gets the reference to the BaseObject.
    /// </summary>
    public BaseObject BaseObject
    {
      get { return this.baseObject; }
    }

    /// <summary>
    /// Gets the line properties of the entity.
    /// </summary>
    public LineProperties LineProps
    {
      get { return this.lineProps; }
    }

    /// <summary>
    /// Gets the fill properties of the entity.
    /// </summary>
    public HatchFillProperties FillProps
    {
      get { return this.fillProps; }
    }

    /// <summary>
    /// Gets the behavior flags of the entity.
    /// </summary>
    public V2DObjectBehaviorFlags BehaviorFlags
    {
      get { return this.behaviorFlags; }
    }

    /// <summary>
    /// Gets the priority of the line properties.
    /// </summary>
    public int Priority
    {
      get { return this.priority; }
    }

    #endregion

    #region Abstract methods (framework events)

    /// <summary>
    /// Inserts the encapsuled object back into the ViewMan.
    /// </summary>
    /// <param name="viewMan">The ViewMan to insert the object to.</param>
    public abstract void Insert(ViewMan viewMan);

    #endregion

    #region Private attributes

    /// <summary>
    /// Associated baseobject.
    /// </summary>
    private readonly BaseObject baseObject;

    /// <summary>
    /// The style properties of lines.
    /// </summary>
    private readonly LineProperties lineProps;

    /// <summary>
    /// The style properties of surfaces.
    /// </summary>
    private readonly HatchFillProperties fillProps;

    /// <summary>
    /// The behavior of the associated object.
    /// </summary>
    private readonly V2DObjectBehaviorFlags behaviorFlags;

    /// <summary>
    /// The priority of the line properties.
    /// </summary>
    private readonly int priority;

    #endregion
  };
  #endregion

  #region ViewDependentEntityMap.
  /// <summary>
  /// This class represents a mapping of BaseObject to ViewDependentEntity instances.
  /// </summary>
  /// <remarks>
  /// It has been implemented as class in order to avoid unnecessary fully specializations
  /// in the implementation file when using a typedef.
  /// </remarks>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  internal class ViewDependentEntityMap : Dictionary<BaseObject, ViewDependentEntity>
  {
  }
  #endregion

  #region Class ViewDependentEntityList.
  /// <summary>
  /// An array of view-dependent entities.
  /// </summary>
  /// <remarks>
  /// This class is a vector of pointers to ViewDependentEntity instances.
  /// The list has also the methods AddEntry() and RemoveEntry(),
  /// which are used for registration and unregestering of drawn entities.
  /// It has the additional mature, which is useful for the visualisation:
  /// ViewDependentEntities can be augmented by the BaseObject * pointer,
  /// which serves as a key. In such a case, replacing of the existing
  /// ViewDependentEntity instances into the list is possible.
  /// </remarks>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  internal class ViewDependentEntityList : List<ViewDependentEntity>
  {
    #region Public interface

    /// <summary>
    /// Constructor method.
    /// </summary>
    /// <param name="viewMan">The associated ViewMan.</param>
    /// <seealso cref="ViewMan"/>
    public ViewDependentEntityList(ViewMan viewMan)
    {
      this.viewMan = viewMan;
      this.inserting = false;
    }

    /// <summary>
    /// Checks if the entities are inserted.
    /// <value>
    /// True if the entities are in the inserting process.
    /// </value>
    /// </summary>
    public bool Inserting
    {
      get { return this.inserting; }
    }

    /// <summary>
    /// Adds the entry into the list and replaces the previously registered ViewDependentEntry.
    /// </summary>
    /// <remarks>
    /// This version of <b>AddEntry</b> can replace the existing entry that has the same
    /// object as specified in the entry. This feature is further used
    /// in IncrementalVisu, which has to assume that the highlighting of an object
    /// changes, while the object is already in the object list. However, the user
    /// must take care that objects which have been erased and which were in list
    /// as to be removed from it or replaced by other objects. Entries without
    /// an object are ignored.
    /// </remarks>
    /// <param name="entry">The entry to add.</param>
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Collections.Generic.List`1<Cad.CyCore.ViewDependentEntity>.Add(Cad.CyCore.ViewDependentEntity)")]
    public void AddEntry(ViewDependentEntity entry)
    {
      // The BaseObject is the key, so entries without one are dropped silently.
      if (entry.BaseObject == null)
      {
        return;
      }

      // A linear search. A replaced entry keeps its position, so AddEntry leaves at most one entry
      // per object and keeps the insertion order.
      for (int i = 0; i < Count; i++)
      {
        if (entry.BaseObject == this[i].BaseObject)
        {
          this[i] = entry;
          return;
        }
      }

      Add(entry);
    }

    /// <summary>
    /// Removes the entry referenced by pointer.
    /// </summary>
    /// <param name="baseObject">The object to remove the entry for.</param>
    public void RemoveEntry(BaseObject baseObject)
    {
      // Walking backwards lets RemoveAt run without skipping entries. Every matching entry is
      // removed.
      for (int i = Count - 1; i >= 0; i--)
      {
        if (baseObject == this[i].BaseObject)
        {
          RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// Inserts all registered objects and clears the list.
    /// </summary>
    /// <remarks>
    /// The contained ViewDependentEntity objects are
    /// sent to the associated viewMan.
    /// </remarks>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "InsertAllEntries")]
    public void InsertAllEntries()
    {
      // Inserting tells code reached from entity.Insert that a re-insertion is in progress. It is
      // reset in finally even if an Insert throws.
      this.inserting = true;
      try
      {
        // Insert must not change this list while it is being enumerated, or the enumerator throws
        // an InvalidOperationException.
        foreach (ViewDependentEntity entity in this)
        {
          entity.Insert(this.viewMan);
        }
        // The list is cleared only after every entity was inserted. If one throws, all entries
        // remain.
        Clear();
      }
      finally
      {
        this.inserting = false;
      }
    }

    #endregion

    #region Private attributes

    /// <summary>
    /// The viewMan assigned to entities contained in ViewDependentEntityList .
    /// </summary>
    private ViewMan viewMan;
    /// <summary>
    /// Indicates whether this class is inserting all objects back into the viewMan/
    /// </summary>
    private bool inserting;

    #endregion
  }
  #endregion

  #region Class ViewDependentMeshEntity.
  /// <summary>
  /// A view-dependent entity encapsulating a mesh object.
  /// </summary>
  internal class ViewDependentMeshEntity : ViewDependentEntity
  {
    /// <summary>
    /// Constructor method.
    /// </summary>
    /// <param name="baseObject">Associated BaseObject</param>
    /// <param name="meshObject">The encapsulated mesh object.</param>
    /// <param name="lineProps">The style properties of lines.</param>
    /// <param name="fillProps">The style properties of surfaces.</param>
    /// <param name="behaviorFlags">The behavior of the associated object.</param>
    /// <param name="priority">The priority of the line properties.</param>
    public ViewDependentMeshEntity(BaseObject baseObject, ISceneNode meshObject, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags behaviorFlags, int priority)
      : base(baseObject, lineProps, fillProps, behaviorFlags, priority)
    {
      this.meshObject = meshObject;
    }

    /// <summary>
    /// Inserts the encapsuled mesh back into the ViewMan, if it is a section ViewMan.
    /// </summary>
    /// <param name="viewMan">The ViewMan to insert the object to.</param>
    public override void Insert(ViewMan viewMan)
    {
      ViewManSection sectionViewMan = viewMan as ViewManSection;
      if (sectionViewMan != null)
      {
        // For any ViewMan that is not a ViewManSection nothing is inserted.
        sectionViewMan.InsertMeshObject(BaseObject, meshObject, LineProps, FillProps, BehaviorFlags, Priority);
      }
    }

    /// <summary>
    /// The encapsulated mesh object.
    /// </summary>
    private ISceneNode meshObject;
  }
  #endregion

  #region Class V2D_Mesh.
  /// <summary>
  /// Encapsulation of the 2D specific data for visualizing the 3D workpieces.
  /// </summary>
  /// <remarks>
  /// The workpieces are passed to the 2D subsystem by using their visualization
  /// mesh objects. In addition, the hidden line algorithm needs a set of triangles
  /// representing the mesh on the underlying geometrical/numerical level. The <b>V2D_Mesh</b>
  /// class is responsible for extracting those triangles.
  /// </remarks>
  internal class V2D_Mesh : TriangledObject
  {
    #region Constructor and public interface

    /// <summary>
    /// Constructor method.
    /// </summary>
    /// <param name="meshObject">The mesh to extract the triangles from.</param>
    /// <param name="viewTrans">The current view transformation.</param>
    /// <param name="reprFlags">The representation.</param>
    /// <seealso cref="Cad.CyCore.ViewMan2D.Representation2D"/>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public V2D_Mesh(ISceneNode meshObject, Matrix4 viewTrans, Cad.CyCore.ViewMan2D.Representation2D reprFlags)
      : base()
    {
      this.meshObject = meshObject;

      // Triangles of the node and all its children are collected before the buffers are trimmed.
      SetupTriangles(meshObject, viewTrans, reprFlags);
      // free some memory:
      this.faceTris.TrimToSize();
      this.clippedFaceTris.TrimToSize();
    }

    #endregion

    #region Setup of triangles.

    /// <summary>
    /// Private utility function to collect the transformed front-facing triangles of
    /// the mesh node and, recursively, of its children.
    /// </summary>
    /// <param name="meshNode">The node associated with this entry.</param>
    /// <param name="viewTrans">The current view-transformation matrix.</param>
    /// <param name="reprFlags">The current flags defining the represenation of this mesh.</param>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", MessageId = "Cad.CyCore.V2D_Mesh.SetupTriangles(Cad.CyVisu.Public.ISceneNode,Cad.CyMath.Matrix4,Cad.CyCore.ViewMan2D+Representation2D)")]
    private void SetupTriangles(ISceneNode meshNode, Matrix4 viewTrans, Cad.CyCore.ViewMan2D.Representation2D reprFlags)
    {
      // A null node or matrix adds nothing and ends the recursion on this branch.
      if (meshNode == null || viewTrans == (Matrix4)null)
      {
        return;
      }

      // A node without a display list adds no triangles of its own, but its children are still
      // processed.
      IDisplayList displayList = meshNode.DisplayList;

      // accumulate visible triangles:
      if (displayList != null)
      {
        // create acumulation matrix:
        Matrix4 mat = meshNode.WorldTransform.Matrix * viewTrans;
        // create temporary vertex buffer:
        Triangle3 triangle;
        // Each node gets its own list, so FindNeighbours only links triangles within one node's
        // mesh.
        Triangle3List listOfTriangles = new Triangle3List();

        // create temporary point buffers:
        Vector3 p0 = new Vector3();
        Vector3 p1 = new Vector3();
        Vector3 p2 = new Vector3();
        int[] index = new int[3];

        // setup accumulation in the triangle buffer:
        for (int i = 0; i < displayList.FaceCount; i++)
        {
          // obtain displaylist data:
          displayList.GetFace(i, ref index[0], ref index[1], ref index[2]);
          // display check for triangles with valid points:
          if (index[0] >= 0 && index[1] >= 0 && index[2] >= 0)
          {
            // obtain vertices:
            displayList.GetVertex(index[0], p0);
            // Only faces whose three indices are all non-negative reach this point.
            displayList.GetVertex(index[1], p1);
            displayList.GetVertex(index[2], p2);
            // projection to ray:
            p0.Transform(mat);
            // All three vertices go through the same combined world-and-view matrix, so the
            // backface test below works in view space.
            p1.Transform(mat);
            p2.Transform(mat);

            // create triangle and run backface test:
            triangle = new Triangle3(p0, p1, p2);
            // Triangles with a normal z above 0 are kept; z of 0 or below is dropped. Because the
            // test is written as a negation, a NaN z passes and is kept.
            if (!(triangle.Normal.z <= 0.0))
            {
              // add to triangle buffer:
              listOfTriangles.Add(triangle);
            }
          }
        }

        // Neighbours are only searched when every bit of MeshObjectsContour is set in reprFlags.
        if ((reprFlags & Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsContour) == Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsContour)
        {
          // Find neighbours.
          TriangleNeighbours.FindNeighbours(listOfTriangles);
        }
        // Triangles are appended after the neighbour search, so faceTris receives them with their
        // links already set.
        faceTris.AddRange(listOfTriangles);
      }
      // process children:
      for (int c = 0; c < meshNode.ChildCount; c++)
      {
        // Children get the same viewTrans. The recursion is as deep as the scene tree.
        SetupTriangles(meshNode.GetChild(c), viewTrans, reprFlags);
      }
    }
    #endregion

    /// <summary>
    /// The mesh the triangles were extracted from.
    /// </summary>
    private readonly ISceneNode meshObject;
  }
  #endregion
}
