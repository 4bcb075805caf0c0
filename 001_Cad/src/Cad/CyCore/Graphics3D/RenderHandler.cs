/*
 * Collects render settings for the active 3D view and for every viewpoint stored in the document's
 * BFoilInternal, shows them in a save-picture dialog, and renders the ones marked for creation to
 * image files. The constructor fills the inherited dataObjects list and sets each entry's Parent
 * to its viewpoint. ApplyDataToObject later uses that Parent to copy edited settings back and to
 * pick the viewpoints to render. Viewpoints not set to raytrace are rendered at once with the
 * active view's renderer. Raytraced ones go to a background RenderThread whose progress appears in
 * a non-modal dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Cad.CyCore.Settings;
using Cad.CyCore.Graphics3D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyUtil.Threading;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Graphics3D;

public class RenderHandler : CyDialogObject
{
    // Fields...

    BFoilInternal _foilInternal;
    readonly Document _document;

    #region Lifecycle...

    /// <summary>
    /// Both fields must be set before PreparePageDialogData runs, because it reads _foilInternal to
    /// find the stored viewpoints.
    /// </summary>
    public RenderHandler(Document doc)
    {
        this._document = doc;
        this._foilInternal = doc.FoilInternal;
        this.PreparePageDialogData();
    }
    #endregion

    #region PreparePageDialog
    public override IList PreparePageDialog(CyDialogPageArgs args)
    {
        args.PageDialog.Text = ResourceHelper.GetString("strTitleSavePictureDlg");
        args.PageDialog.DataEventHandling = PageEventHandlingType.SuspendSet;
        args.PageDialog.DefaultsEventHandling = PageEventHandlingType.SuspendSet;

        return base.PreparePageDialog(args);
    }
    #endregion

    #region ApplyDataToObject
    public override Boolean ApplyDataToObject(IList modifiedDataObjects, CyDialogChangeEventArgs eventArgs)
    {
        // The base step must succeed first; a false result aborts before any settings are copied.
        if (!base.ApplyDataToObject(this.dataObjects, eventArgs))
            return false;

        IList<BViewPoint> rList = new List<BViewPoint>();

        // copy data back to object...
        foreach (RenderSettings render in modifiedDataObjects)
        {
            // Entries whose Parent is not a BViewPoint are skipped. Settings are copied back for
            // every viewpoint, including ones not marked Create, and the copied values stay in
            // place even if the overwrite question below is answered No.
            if (render.Parent is BViewPoint view)
            {
                render.CopyValuesTo(view.RenderProps);
                if (render.Create)
                {
                    // A clone is queued, so the rendering below works from a snapshot of the
                    // viewpoint taken here.
                    rList.Add(view.Clone() as BViewPoint);
                }
            }
        }
        //check on file overwrites
        StringCollection overWriteList = new StringCollection();
        foreach (BViewPoint v in rList)
        {
            // Only files not already confirmed through FileChecked, and with a format other than
            // MemoryBmp, are tested on disk.
            if (!v.RenderProps.FileChecked)
                if (v.RenderProps.CurrentFileFormat != ImageFormat.MemoryBmp)
                    if (File.Exists(v.RenderProps.FileName))
                        overWriteList.Add(v.RenderProps.FileName);
        }
        if (overWriteList.Count > 0)
        {
            String overWrite = "\n\n";
            foreach (String s in overWriteList)
                overWrite += s + "\n";

            if (overWrite != String.Empty)
            {
                // The count chooses between the singular and plural message; the format gets the
                // newline-joined file list as argument 0 and a newline character as argument 1.
                String msg = ResourceHelper.GetString("msgOverWriteFile");
                if (overWriteList.Count > 1)
                    msg = ResourceHelper.GetString("msgOverWriteFiles");
                if (MessageBox.Show(String.Format(msg, overWrite, '\n'),
                    ResourceHelper.GetString("strOverWriteFileTitle"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return false;
            }
        }
        IList<BViewPoint> rtList = new List<BViewPoint>();
        IList<BViewPoint> oglList = new List<BViewPoint>();

        foreach (BViewPoint vp in rList)
        {
            if (vp.RenderProps.RaytraceView)
                rtList.Add(vp);
            else
                oglList.Add(vp);
        }
        // Non-raytraced viewpoints render synchronously, and nothing is rendered if the active
        // view is not a ViewMap3D.
        if (oglList.Count > 0)
        {
            if (Application.ActiveView.ViewMap is ViewMap3D vm)
            {
                ISceneGraph graph = vm.SceneGraph;
                IRenderer renderer = vm.Renderer;
                // One camera node serves all viewpoints; each loop pass overwrites its position,
                // target, up vector, projection and field of view before rendering.
                ICameraNode camera = SceneManager.CreateCameraNode();

                foreach (BViewPoint vp in oglList)
                {
                    camera.Position = (Cad.CyMath.Vector3)vp.Position.Clone();
                    camera.Target = (Cad.CyMath.Vector3)vp.Target.Clone();
                    camera.Up = (Cad.CyMath.Vector3)vp.Up.Clone();
                    camera.Ortho = vp.Ortho;
                    camera.FieldOfView = vp.FieldOfView;

                    using System.Drawing.Bitmap image = renderer.RenderToImage(graph, camera, vp.RenderProps.ImageWidth, vp.RenderProps.ImageHeight);
                    RenderThread.SaveImage(vp, image);
                }
                SceneManager.DisposeSceneNode(camera);
            }
        }
        // The sink forwards status ticks to the progress dialog and is registered with the thread
        // controller before it starts; the method then returns true without waiting for the
        // renders to finish.
        if (rtList.Count > 0 && Application.ActiveView.ViewMap is ViewMap3D)
        {
            RenderThread renders = new RenderThread(rtList);
            ThreadSink sink = new ThreadSink(renders);
            CyAsyncProgressDialog dialog = new CyAsyncProgressDialog(renders);

            sink.SetListener(dialog, new StatusTickHandler(dialog.StatusTick));
            dialog.Show();
            Application.ThreadController.AddThreadSink(sink);
            sink.Start();
        }
        return true;
    }
    #endregion

    #region private Methods...

    // Add missing dialog page objects...
    private void PreparePageDialogData()
    {
        // The active 3D view's current viewpoint becomes the first data object, and it is
        // preselected for creation only when that view map is also Application.ActiveViewMap.
        if (Application.ActiveView.ViewMap is ViewMap3D vm)
        {
            BViewPoint bView = vm.ExtractViewPoint();

            if (vm == Application.ActiveViewMap)
                bView.RenderProps.Create = true;

            // For example, a view named "View: Front" yields the object name "ViewFront".
            bView.Props.ObjectName = vm.View.ViewName.Replace(": ", "");

            // Unless the user fixed a size, the image size defaults to the height and width of the
            // view's form.
            if(!bView.RenderProps.SizeUserDefined)
            {
                if (Application.ActiveViewMap.View is Form form)
                {
                    bView.RenderProps.ImageHeight = form.Height;
                    bView.RenderProps.ImageWidth = form.Width;
                }
            }
            // Parent links the settings to their viewpoint, and ApplyDataToObject relies on that
            // link to write values back.
            this.dataObjects.Add(bView.RenderProps);
            this.dataObjects[this.dataObjects.Count - 1].Parent = bView;
            if (this.dataObjects[this.dataObjects.Count - 1] is RenderSettings rset)
                rset.CustomizeText(0, bView.Props.ObjectName);
        }
        if (this._foilInternal != null)
        {
            foreach (IBaseObject bo in this._foilInternal.BaseObjectList)
            {
                if (bo is BViewPoint v)
                {
                    this.dataObjects.Add(v.RenderProps);
                    this.dataObjects[this.dataObjects.Count - 1].Parent = v;
                    if (this.dataObjects[this.dataObjects.Count - 1] is RenderSettings rset)
                        rset.CustomizeText(0, v.Props.ObjectName);
                }
            }
        }
    }
    #endregion
}
