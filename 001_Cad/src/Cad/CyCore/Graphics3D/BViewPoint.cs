/*
 * Stores a saved camera as a document object: position, target, up vector, orthographic flag and
 * field of view. It can render the active 3D view from that camera into an image file or onto the
 * clipboard. The three vectors are readonly instances whose contents are overwritten by the
 * property setters, so vectors returned by the getters stay tied to this object. Equality compares
 * the vectors with NearEqual and the field of view after rounding, and serialization writes and
 * reads the same five named values. View-point, render and raytrace settings live in the inherited
 * property collection and are fetched by their type.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;

using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.CyCore.Settings;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Graphics3D {
  [Serializable]
  public class BViewPoint: BaseObject {

    /// <summary>
    /// Position starts at (0,1,0); target and up start as whatever the parameterless Vector3
    /// constructor gives.
    /// </summary>
    private readonly Vector3  position = new Vector3(0, 1, 0);
    private readonly Vector3  target   = new Vector3();
    private readonly Vector3  up       = new Vector3();
    private          bool     ortho;
    private          double   fieldOfView;

    public BViewPoint(Document doc):
      base(doc) {
      // Props, RenderProps and RaytraceProps fetch these entries by type, so the lookups depend on
      // each type being added here once.
      objectProps.Add(new ViewPointProperties());
      objectProps.Add(new RenderSettings());
      objectProps.Add(new RaytraceSettings());
    }

    /// <summary>
    /// New Vector3 instances are built so the copy and the source never share a vector; the field
    /// of view goes through its plain property.
    /// </summary>
    public BViewPoint(BViewPoint source):
      base (source) {
      ortho     = source.Ortho;
      position  = new Vector3(source.Position);
      target    = new Vector3(source.Target);
      up        = new Vector3(source.Up);
      FieldOfView = source.FieldOfView;
    }

    #region Serialization

    /// <summary>
    /// The keys read here must match the names written in GetObjectData; order does not matter
    /// because values are looked up by name.
    /// </summary>
    protected BViewPoint(SerializationInfo info, StreamingContext context):
      base(info, context) {
      fieldOfView = (double)info.GetValue("FieldOfView", typeof(double));
      ortho       = (bool)info.GetValue("Ortho", typeof(bool));
      position    = (Vector3)info.GetValue("Position", typeof(Vector3));
      target      = (Vector3)info.GetValue("Target", typeof(Vector3));
      up          = (Vector3)info.GetValue("Up", typeof(Vector3));
    }

    public override void GetObjectData(SerializationInfo info, 
                                       StreamingContext context) {
      base.GetObjectData(info, context);
      info.AddValue("Position", position);
      info.AddValue("Target", target);
      info.AddValue("Up", up);
      info.AddValue("Ortho", ortho);
      info.AddValue("FieldOfView", fieldOfView);
    }

    #endregion

    #region Methods inherited from BaseObject

    public override void UpdateModified(BaseObjectEventArgs eventArgs) {
    }

    /// <summary>
    /// Only copying and deleting are allowed; the geometric edits below have empty bodies, so
    /// moving, rotating, mirroring or transforming leaves the camera unchanged.
    /// </summary>
    public override bool IsMutableBy(Modifications modification) {
      if (modification == Modifications.Copy ||
          modification == Modifications.Delete) {
        return true;
      }
      return false;
    }

    #region Geometric editing operations

    public override void Move(Vector3 translation, bool createUndoEntry) {
    }

    public override void Rotate(Vector3 center, Vector3 axis, double angle, 
                                bool createUndoEntry) {
    }

    public override void Mirror(Vector3 center, Vector3 axis, 
                                bool createUndoEntry) {
    }

    public override void Mirror(Plane plane, bool createUndoEntry) {
    }

    public override void Transform(Matrix4 matrix, bool createUndoEntry) {
    }

    #endregion

    #region Visualization methods

    /// <summary>
    /// The object draws nothing in 2D or 3D views, so inserting and removing a representation do
    /// nothing.
    /// </summary>
    public override void Insert2DRep(ViewMan2D viewMan) {
    }

    public override void Insert3DRep(ViewMan3D viewMan) {
    }

    public override void RemoveRepresentation(ViewMan viewMan, bool updateOnly) {
    }

    #endregion

    #region Methods related to the undo/redo

    /// <summary>
    /// Clone gives the copy a fresh GUID so it becomes a separate document object; CloneUndo sets
    /// no new GUID, for use as an undo snapshot.
    /// </summary>
    public override object Clone() {
      return new BViewPoint(this) {objectGuid = Guid.NewGuid()};
    }

    public override object CloneUndo() {
      return new BViewPoint(this);
    }

    #endregion Methods related to the undo/redo

    public override IList PreparePageDialog(CyDialogPageArgs args) {
      // Without a page dialog nothing is set up and null is returned instead of a page list.
      if (args.PageDialog == null) {
        return null;
      }
      args.PageDialog.Text = ResourceHelper.GetString("strViewPointTitle");
      IList pages = AddDialogPages(args);
      // Asks the dialog to raise data-changed and mode-changed events for the pages added above.
      args.PageDialog.DataEventHandling = 
        PageEventHandlingType.RaiseDateChanged |
        PageEventHandlingType.RaiseModeChanged;
      return pages;
    }

    #endregion

    /// <summary>
    /// Returns false when the active view is not a 3D view or the target file cannot be opened for
    /// writing, otherwise true after saving or copying the image.
    /// </summary>
    public bool SaveAsPicture() {
      ViewMap3D viewMap = Application.ActiveView.ViewMap as ViewMap3D;
      if (viewMap == null) {
        return false;
      }
      Bitmap bitmap;
      // The view map is locked while the temporary camera renders, so other code locking the same
      // map cannot run during the render.
      lock (viewMap) {
        ICameraNode camera = SceneManager.CreateCameraNode();
        camera.Position   = position;
        camera.Target     = target;
        camera.Up         = up;
        camera.Ortho      = ortho;
        camera.FieldOfView= fieldOfView;
        bitmap = new Bitmap(viewMap.SavePicture(camera, RenderProps.ImageWidth,
                                                RenderProps.ImageHeight));
      }
      try {
        // An existing file is opened for writing and closed at once to check that it can be
        // written; any exception is logged and the save is abandoned.
        if (File.Exists(RenderProps.FileName)) {
          File.OpenWrite(RenderProps.FileName).Close();
        }
      }
      catch (Exception e) {
        Logging.Log(this, "SaveAsPicture", e, LoggingType.Error);
        return false;
      }
      // The MemoryBmp format selects the clipboard instead of a file; a copy of the bitmap goes to
      // the clipboard so disposing the original below does not affect it.
      if (RenderProps.CurrentFileFormat.Guid != ImageFormat.MemoryBmp.Guid) {
        bitmap.Save(RenderProps.FileName, RenderProps.CurrentFileFormat);
      } 
      else {
        Clipboard.SetDataObject(new Bitmap(bitmap));
      }
      bitmap.Dispose();
      return true;
    }

    #region Public properties

    public Vector3 Position {
      get { return position; }
      // Copies the components into the existing vector, so a caller's vector is never stored by
      // reference.
      set { position.CopyValuesFrom(value); }
    }

    public Vector3 Target {
      get { return target; }
      set { target.CopyValuesFrom(value); }
    }

    public Vector3 Up {
      get { return up; }
      // The up vector is normalized on the way in, e.g. (0,0,2) is stored as (0,0,1); the
      // constructors assign the field directly and skip this.
      set { up.CopyValuesFrom(value.Normalized()); }
    }

    public double FieldOfView {
      get { return fieldOfView; }
      set { fieldOfView = value; }
    }

    public bool Ortho {
      get { return ortho; }
      set { ortho = value; }
    }

    public ViewPointProperties Props {
      get { 
        return (ViewPointProperties)
                 objectProps.GetTypedObject(typeof(ViewPointProperties));
      }
    }

    public RenderSettings RenderProps {
      get {
        return (RenderSettings)
                 objectProps.GetTypedObject(typeof(RenderSettings));
      }
    }

    public RaytraceSettings RaytraceProps {
      get {
        return (RaytraceSettings)
                 objectProps.GetTypedObject(typeof(RaytraceSettings));
      }
    }

    #endregion

    #region operators

    public static bool operator == (BViewPoint left, BViewPoint right) {
      // Same reference, including both null, counts as equal before the null checks run.
      if ((Object)left == (Object)right) {
        return true;
      }
      if ((Object)left == null || (Object)right == null) {
        return false;
      }
      return left.Equals(right);
    }

    public static bool operator != (BViewPoint left, BViewPoint right) {
      return !(left == right);
    }

    public override bool Equals(object obj) {
      BViewPoint vp = obj as BViewPoint;
      if (vp == null) {
        return false;
      }
      // The field of view is compared after Util.Round with 4 as its precision argument, so values
      // that differ only beyond that precision still count as equal.
      return position.NearEqual(vp.Position) && 
             target.NearEqual(vp.Target) && 
             up.NearEqual(vp.up) &&
             ortho == vp.Ortho &&       
             Util.Round(fieldOfView, 4) == Util.Round(vp.FieldOfView, 4);
    }

    public override int GetHashCode() {
      return position.GetHashCode() ^ target.GetHashCode() ^ up.GetHashCode() ^
             ortho.GetHashCode() ^ fieldOfView.GetHashCode();
    }

    #endregion 
  }
}
