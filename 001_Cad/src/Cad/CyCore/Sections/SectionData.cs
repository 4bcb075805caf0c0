/*
 * Models a section cut as a start point, a line direction along the cut and a view direction
 * giving its depth. SectionBox derives the bounding clipping planes from those vectors and caches
 * them, computing them on first request when a box was deserialized. SectionData keeps a list of
 * boxes treated as consecutive line segments. It sums their directions into the total section
 * line, gathers copies of all their planes, builds a closed outline polygon and derives a view
 * transformation from the first box. Both classes serialize by explicit keys and clone through
 * their copy constructors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyUtil;

namespace Cad.CyCore.Sections
{
  [Serializable]
  public class SectionBox : ICloneable, ISerializable
  {
    /// <summary>
    /// All three vectors are required and stored as given. The limit flags keep their field
    /// defaults (lateral and depth limits on, no levels), and the planes are computed at once.
    /// </summary>
    public SectionBox(Vector3 lineStart, Vector3 lineDirection, Vector3 viewDirection)
    {
      if (lineStart == null)
        throw new BaseArgumentNullException("lineStart");

      if (lineDirection == null)
        throw new BaseArgumentNullException("lineDirection");

      if (viewDirection == null)
        throw new BaseArgumentNullException("viewDirection");

      this.lineStart= lineStart;
      this.lineDirection = lineDirection;
      this.viewDirection = viewDirection;

      CalculateClippingPlanes();
    }

    /// <summary>
    /// Copies every field into new vectors and cloned planes; if the source has no cached planes,
    /// the copy computes them on demand.
    /// </summary>
    public SectionBox(SectionBox source)
    {
      if (source == null)
        throw new BaseArgumentNullException("source");

      lineStart = new Vector3(source.lineStart);
      lineDirection = new Vector3(source.lineDirection);
      viewDirection = new Vector3(source.viewDirection);
      lateralLimited = source.lateralLimited;
      limitedDepth = source.limitedDepth;
      hasLowerLevel = source.hasLowerLevel;
      lowerLevel = source.lowerLevel;
      hasUpperLevel = source.hasUpperLevel;
      upperLevel = source.upperLevel;

      if (source.clippingPlanes != null)
      {
        clippingPlanes = new Plane[source.clippingPlanes.Length];
        int index = 0;
        foreach(Plane p in source.clippingPlanes)
        {
          clippingPlanes[index] = p.Clone() as Plane;
          index++;
        }
      }
    }

    /// <summary>
    /// Planes are not stored, so the cache stays null until GetClippingPlanes runs.
    /// </summary>
    protected SectionBox(SerializationInfo info, StreamingContext context)
    {
      lineStart = (Vector3)info.GetValue("LineStart", typeof(Vector3));
      lineDirection = (Vector3)info.GetValue("LineDirection", typeof(Vector3));
      viewDirection = (Vector3)info.GetValue("ViewDirection", typeof(Vector3));
      lateralLimited = (bool)info.GetValue("LateralLimited", typeof(bool));
      limitedDepth = (bool)info.GetValue("LimitedDepth", typeof(bool));
      hasLowerLevel = (bool)info.GetValue("HasLowerLevel", typeof(bool));
      lowerLevel = (double)info.GetValue("LowerLevel", typeof(double));
      hasUpperLevel = (bool)info.GetValue("HasUpperLevel", typeof(bool));
      upperLevel = (double)info.GetValue("UpperLevel", typeof(double));
    }

    #region CalculateClippingPlanes()
    /// <summary>
    /// The plane count is 1, plus 1 for limited depth, plus 2 for lateral limits. The lateral planes
    /// always take the last two slots.
    /// </summary>
    private void CalculateClippingPlanes()
    {
      // With the default limits there are four planes. [0] passes through lineStart with normal
      // -view, [1] through lineStart + viewDirection with normal +view, [2] through lineStart with
      // normal -line, and [3] through the line end with normal +line. Without a depth limit, the
      // lateral pair moves to slots 1 and 2.
      int planeCount = 1;
      if (limitedDepth)
        ++planeCount;
      if (lateralLimited)
        planeCount += 2;

      clippingPlanes = new Plane[planeCount];

      Vector3 startVec = new Vector3(lineStart);
      Vector3 dirVec = viewDirection.Normalized();
      // Negate view direction (outward-pointing normal !)...
      dirVec.x *= -1;
      dirVec.y *= -1;
      dirVec.z *= -1;
      Plane plane = new Plane(dirVec, startVec);
      clippingPlanes[0] = plane;

      if (limitedDepth)
      {
        startVec = new Vector3(lineStart + viewDirection);
        plane = new Plane(viewDirection.Normalized(), startVec);
        clippingPlanes[1] = plane;
      }

      if (lateralLimited)
      {
        startVec = new Vector3(lineStart);
        dirVec = lineDirection.Normalized();
        // Negate direction (outward-pointing normal !)...
        dirVec.x *= -1;
        dirVec.y *= -1;
        dirVec.z *= -1;
        plane = new Plane(dirVec, startVec);
        clippingPlanes[planeCount - 2] = plane;

        startVec = new Vector3(lineStart + lineDirection);
        plane = new Plane(lineDirection.Normalized(), startVec);
        clippingPlanes[planeCount - 1] = plane;
      }
    }
    #endregion

    #region GetClippingPlanes()
    public Plane[] GetClippingPlanes()
    {
      // Rebuilds the cache when missing, as after deserialization, and returns the cached array
      // itself rather than a copy.
      if (clippingPlanes == null)
        CalculateClippingPlanes();

      return clippingPlanes;
    }
    #endregion

    #region Properties
    public Vector3 LineStart => lineStart;
    public Vector3 LineDirection => lineDirection;
    public Vector3 ViewDirection => viewDirection;
    public bool IsLateralLimited => lateralLimited;
    public bool HasLimitedDepth => limitedDepth;
    public bool HasLowerLevel => hasLowerLevel;
    public double LowerLevel => lowerLevel;
    public bool HasUpperLevel => hasUpperLevel;
    public double UpperLevel => upperLevel;
    #endregion

    #region ICloneable members
    public object Clone()
    {
      return new SectionBox(this);
    }
    #endregion

    #region GetObjectData()
    #region ISerializable members
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("LineStart", lineStart);
      info.AddValue("LineDirection", lineDirection);
      info.AddValue("ViewDirection", viewDirection);
      info.AddValue("LateralLimited", lateralLimited);
      info.AddValue("LimitedDepth", limitedDepth);
      info.AddValue("HasLowerLevel", hasLowerLevel);
      info.AddValue("LowerLevel", lowerLevel);
      info.AddValue("HasUpperLevel", hasUpperLevel);
      info.AddValue("UpperLevel", upperLevel);
    }
    #endregion
    #endregion

    #region Data members
    private readonly Vector3 lineStart;
    private readonly Vector3 lineDirection;
    private readonly Vector3 viewDirection;
    /// <summary>
    /// These default to true, so boxes built from three vectors are limited in depth and laterally;
    /// only the copy and deserialization constructors set other values.
    /// </summary>
    private readonly bool lateralLimited = true;
    private readonly bool limitedDepth = true;
    private readonly bool hasLowerLevel;
    private readonly double lowerLevel;
    private readonly bool hasUpperLevel;
    private readonly double upperLevel;
    private Plane[] clippingPlanes;
    #endregion
  }

  [Serializable]
  public class SectionData : ICloneable, ISerializable
  {
    #region Constructors
    /// <summary>
    /// Starts the list with the single given box, which must not be null.
    /// </summary>
    public SectionData(SectionBox sectionBox)
    {
      if (sectionBox == null)
        throw new BaseArgumentNullException("sectionBox");

      sectionBoxes = new SectionBoxList(1);
      sectionBoxes.Add(sectionBox);
    }
    #endregion

    #region Copy constructor
		public SectionData(SectionData source)
		{
      if (source == null)
        throw new BaseArgumentNullException("source");

      sectionBoxes = source.sectionBoxes.Copy();
		}
    #endregion

    #region Deserializator constructor
    protected SectionData(SerializationInfo info, StreamingContext context)
    {
      sectionBoxes = (SectionBoxList) info.GetValue("SectionBoxes", typeof(SectionBoxList));
    }
    #endregion

    #region Properties
    public SectionBoxList SectionBoxes => sectionBoxes;

    public Line3 TotalSectionLine
    {
      get
      {
        // Throws when the list is missing, empty or starts with null, so callers need at least one
        // box.
        if (sectionBoxes == null || sectionBoxes.Count < 1 || sectionBoxes[0] == null)
          throw new BaseNullReferenceException("Member 'SectionBoxes' or one of it's members is null");

        // The boxes are chained: the line starts at the first box and ends after adding every line
        // direction. Starting at (1,1,0) with directions (2,0,0) and (0,3,0) gives an end of
        // (3,4,0).
        Vector3 start = sectionBoxes[0].LineStart;
        Vector3 end   = start;

        foreach (SectionBox sectionBox in sectionBoxes)
          end += sectionBox.LineDirection;

        return new Line3(start, end);
      }
    }
    #endregion

    #region GetClippingPlanes()
    /// <summary>
    /// Counts first, then fills an exact-size array with clones of each box's planes in box order,
    /// keeping null entries as null. Returns null when no box has planes. Two default boxes give
    /// eight planes, with the first box's four leading.
    /// </summary>
    public Plane[] GetClippingPlanes()
    {
      Plane[] planes;
      int planeCount = 0;
      foreach (SectionBox sectionBox in sectionBoxes)
      {
        planes = sectionBox.GetClippingPlanes();
        if (planes != null)
          planeCount += planes.Length;
      }

      if (planeCount > 0)
      {
        planes = new Plane[planeCount];

        planeCount = 0;
        foreach (SectionBox sectionBox in sectionBoxes)
        {
          Plane[] sectionPlanes = sectionBox.GetClippingPlanes();
          if (sectionPlanes != null)
            foreach (Plane p in sectionPlanes)
            {
              if (p != null)
                planes[planeCount] = p.Clone() as Plane;
              else
                planes[planeCount] = null;

              ++planeCount;
            }
        }
      }
      else
        planes = null;

      return planes;
    }
    #endregion

    #region GetSectionPoly()
    public Poly3 GetSectionPoly()
    {
      Poly3 poly = null;
      Vector3List points = new Vector3List();

      // Adds the start and end of each non-null box. It then adds the last end pushed by the last
      // box's view direction and the first start pushed by the first box's view direction. For one
      // box this yields start, end, far end, far start, the same order BSection uses for its
      // outline.
      foreach (SectionBox sectionBox in sectionBoxes)
      {
        if (sectionBox == null)
          continue;

        Vector3 start     = new Vector3(sectionBox.LineStart);
        Vector3 end       = sectionBox.LineStart + sectionBox.LineDirection;

        points.Add(start);
        points.Add(end);
      }

      if (points.Count < 2)
        return poly;

      Vector3 lastPoint = points[points.Count - 1];
      if (lastPoint != null)
      {
        SectionBox lastSectionBox = sectionBoxes[sectionBoxes.Count - 1];
        if (lastSectionBox != null)
        {
          Vector3 lastViewEnd = lastPoint + lastSectionBox.ViewDirection;
          points.Add(lastViewEnd);

          SectionBox firstSectionBox = sectionBoxes[0];
          if (firstSectionBox != null)
          {
            Vector3 firstViewEnd = firstSectionBox.LineStart + firstSectionBox.ViewDirection;
            points.Add(firstViewEnd);
          }
        }
      }

      // Returns null unless at least four points were gathered, which requires both far points;
      // the polygon is created closed.
      if (points.Count >= 4)
        poly = new Poly3(points, true);

      return poly;
    }       
    #endregion

    #region CreateViewTranformation()
    public Matrix4 CreateViewTranformation()
    {
      // Returns null when there are no boxes, which makes BSection skip creating its section view.
      if (sectionBoxes == null || sectionBoxes.Count == 0)
        return null;

      SectionBox sectionBox = sectionBoxes[0];

      Matrix4 viewTransform = new Matrix4();
      Vector3 screenXaxis = sectionBox.LineDirection.Normalized();
      Vector3 screenYaxis = sectionBox.ViewDirection.Normalized();
      // Uses only the first box: the origin is its line start, followed by the normalized line
      // direction, their cross product and the normalized view direction as the three axes in that
      // order.
      viewTransform.SetCoordinateSystem(sectionBox.LineStart, screenXaxis, screenXaxis.CrossProduct(screenYaxis), screenYaxis);

      return viewTransform;
    }
    #endregion

    #region GetObjectData()
    #region ISerializable members
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("SectionBoxes", sectionBoxes);
    }
    #endregion
    #endregion

    #region ICloneable members
    public object Clone()
    {
      return new SectionData(this);
    }
    #endregion

    #region Data members
    private readonly SectionBoxList sectionBoxes;
    #endregion
  }
}
