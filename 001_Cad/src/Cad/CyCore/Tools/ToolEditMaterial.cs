using System.Text;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyCore;
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics3D;
using Cad.CyVisu.Public;
using Cad.CyUtil;
using Cad.CyUtil.Win32;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// implements a lifted tool for changing the material of some 3D entity
    /// </summary>
    public class ToolEditMaterial : ToolOnePoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolEditMaterial"/> class.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="foil">The foil.</param>
        /// <param name="undoText">The undo text.</param>
        /// <param name="cursor">The cursor.</param>
        /// <param name="exclusiveMode">The exclusive mode.</param>
        public ToolEditMaterial(Document doc,
                                BFoil foil,
                                string undoText,
                                Cursor cursor,
                                ExclusiveMode exclusiveMode)
            : base(doc, foil, undoText, cursor, exclusiveMode)
        {
            if (cursor==null)
                this.cursor=new Cad.CyCore.Cursors.CursorMaterial(this);
            this.restrictToWorkingPlane=false;
        }

        /// <summary>
        /// Called when [point transfer].
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        protected override Result TransferPoint(Vector3 point)
        {
            base.TransferPoint(point);
            ViewMap3D viewMap3D=this.currentViewMap as ViewMap3D;
            if (viewMap3D==null)
            {
                User32Api.MessageBeep(BeepType.Exclamation);
                return Result.GoOn;
            }
            Transform3D invTransform=null;
            IMaterial val=viewMap3D.MaterialUnderCursor(currentPixPoint, ref invTransform);

            if (val==null)
            {
                User32Api.MessageBeep(BeepType.Exclamation);
                return Result.GoOn;
            }

            ObjectDetectionArgs args=new ObjectDetectionArgs();
            BaseObject objectUnderCursor=viewMap3D.ObjectUnderCursor(currentPixPoint, args) as BaseObject;
            if (objectUnderCursor==null)
            {
                User32Api.MessageBeep(BeepType.Exclamation);
                return Result.GoOn;
            }

            IMaterial newMaterial=(IMaterial)val.Clone();
            MaterialHandler handler=new MaterialHandler(newMaterial);

            if (new CyListDialog().ShowDialog(Application.MDIWindow, handler)==System.Windows.Forms.DialogResult.OK)
                document.ReplaceMaterialOnBaseObject(objectUnderCursor, val, newMaterial, args.HitPosition, null, null, true, false);

            SceneManager.DisposeMaterial(newMaterial);

            return Result.Done;
        }

        /// <summary>
        /// Sets the statusbar text.
        /// </summary>
        public override void SetStatusbarText()
        {
            Application.StatusbarText=ResourceHelper.GetString("strSelectEditMaterial");
        }
    }
}
