using Cad.CyCore.Collections;
using Cad.CyCore.Groups;
using Cad.CyCore.UndoRedo;

using Cad.CyMath;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// A tool to place Object group interactively in the scene.
    /// </summary>
    public class ToolPlaceObjectGroup : ToolPlaceObject
    {
        /// <summary>
        /// Constructor to initialize the object.
        /// </summary>
        /// <param name="obj">Object to place.</param>
        /// <param name="doc">Document to insert the object.</param>
        /// <param name="foil">Foil level of document.</param>
        /// <param name="undoText">Text shown in undo menu.</param>
        /// <param name="exclusiveMode">Mode specifying, how the tool interacts with other tools running.</param>
        public ToolPlaceObjectGroup(BaseObject obj, Document doc, BFoil foil, string undoText, Tool.ExclusiveMode exclusiveMode)
            : base(obj, doc, foil, undoText, exclusiveMode)
        {
            // Objects that provide toggle offsets register them for the X, Y and Z move
            // modifications, which the placement point then adds.
            if (obj is IToggleOffsetProvider provider)
                provider.AddToggleOffsets(toggleOffsets, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
        }

        /// <summary>
        /// Implementation of ToolPlaceObject.TransferPoint.
        /// </summary>
        /// <param name="point">WC-Vector: point.</param>
        /// <returns>Tool.Result.</returns>
        protected override Tool.Result TransferPoint(Vector3 point)
        {
            // A fresh clone is inserted on each click, so dragObject stays as the template and
            // several copies can be placed.
            BBaseObjectGroup placeObj = (BBaseObjectGroup)dragObject.Clone();
            Vector3 placePoint = point + ToggleOffset;
            Vector3 oldPos = placeObj.Transformation.ExtractTranslate();
            // The clone is moved by the difference between its current translation and the target,
            // so its translation ends at point plus ToggleOffset.
            placeObj.Move(placePoint - oldPos, false);

            // Rotation is about the Z axis through the object's new origin, and is skipped when
            // the angle is near zero.
            if (!Util.NearZero(angle))
                placeObj.Rotate(placeObj.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);

            // Each insertion gets its own undo entry, so every placed copy is undone on its own.
            document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            document.Insert(placeObj, foil, Document.UndoMode.CreateItem);
            document.DocUndoManager.CloseEntry();
            // GoOn keeps the tool active for the next placement.
            return Result.GoOn;
        }
    }
}
