/*
 * Picks materials in two stages in a 3D view. The first successful click stores the material under
 * the cursor as the source. Each later click replaces the material, or only its texture, on the
 * object under the cursor. Holding Shift passes along the transforms of both picks, and in
 * texture-only mode Control changes one flag. Clicks in other views, or on no material or object,
 * beep and change nothing.
 */
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics3D;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Win32;
using Cad.CyVisu.Public;
using Cad.CyCore.Resources;
using Cad.MiveTro;


namespace Cad.CyCore.Tools
{
	public class ToolReplaceMaterial : ToolOnePoint
	{
		/// <summary>
		/// Null until the first successful pick; the status bar text switches on it.
		/// </summary>
		protected IMaterial visuMaterial;
		/// <summary>
		/// Transform reported together with the source material.
		/// </summary>
		private Transform3D transform;
		protected bool textureOnly;

		#region Constructor/Destructor

		public ToolReplaceMaterial(Document doc, BFoil foil, string undoText, Cursor cursor, ExclusiveMode exclusiveMode, bool textureOnly)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			this.textureOnly = textureOnly;
			if (cursor == null)
				this.cursor = new CursorMaterial(this);
			restrictToWorkingPlane = false;
		}

		#endregion

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			ViewMap3D viewMap = currentViewMap as ViewMap3D;
			if (viewMap == null)
			{
				// Only 3D views can report materials under the cursor.
				User32Api.MessageBeep(0x00000030);
				return Result.GoOn;
			}
			Transform3D newTransform = null;
			// On later clicks this is the material being replaced at the clicked spot.
			IMaterial vm = viewMap.MaterialUnderCursor(currentPixPoint, ref newTransform);
			if (vm == null)
			{
				User32Api.MessageBeep(0x00000030);
				return Result.GoOn;
			}
			if (visuMaterial == null)
			{
				// The first pick only stores the source and returns without changing anything.
				visuMaterial = vm;
				this.transform = newTransform;
				return Result.GoOn;
			}
			ObjectDetectionArgs detection = new ObjectDetectionArgs(); 
			// The detection args return the hit position passed on to the replacement.
			BaseObject bo = (BaseObject)viewMap.ObjectUnderCursor(currentPixPoint, detection);
			if (bo == null)
			{
				User32Api.MessageBeep(0x00000030);
				return Result.GoOn;
			}
			if (!textureOnly)
			{
				// Without Shift both transforms are passed as null.
				document.ReplaceMaterialOnBaseObject(
					bo, vm, visuMaterial, detection.HitPosition,
					(System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0 ? newTransform : null,
					(System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0 ? transform : null, true, false);
			}
			else
			{
				// The flag passed is true only while Control is not held.
				document.ReplaceTextureOnBaseObject(
					bo, vm, visuMaterial.BaseTexture, detection.HitPosition, (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0,
					(System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0 ? newTransform : null,
					(System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0 ? transform : null, true, false);
			}
			// The tool stays active for further replacements.
			return Result.GoOn;
		}

		public override void SetStatusbarText()
		{
			if (visuMaterial == null)
			{
				if (textureOnly)
					Application.StatusbarText = ResourceHelper.GetString("strSelectSourceTexture");
				else
					Application.StatusbarText = ResourceHelper.GetString("strSelectSourceMaterial");
			}
			else
			{
				if (textureOnly)
					Application.StatusbarText = ResourceHelper.GetString("strSelectDestinationTexture");
				else
					Application.StatusbarText = ResourceHelper.GetString("strSelectDestinationMaterial");
			}
		}
	}
}
