/*
 * Extends the plane-choosing tool so a pick also names the document element behind the snapped 3D
 * geometry. After the base class handles the point, the snap entries are searched: each snapped
 * scene node's GUID is looked up in the document, walking up the parent nodes until a match is
 * found. The plane, that element (possibly null) and an empty polygon list are bundled into a
 * ResultingObjects, which becomes the tool's result. Properties reports the properties chosen in
 * the constructor as a single-entry list.
 */
using System.Collections.Generic;

using Cad.CyCore.Collections;

using Cad.CyMath;
using Cad.CyMath.Collections;

using Cad.CyVisu.Public;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Tool ToolChoosePlaneAndElement.
    /// </summary>
    public class ToolChoosePlaneAndElement : ToolChoosePlane
    {
        #region data members

        /// <summary>
        /// Created empty in the constructor.
        /// </summary>
        protected List<System.Guid> parentElements;
        private readonly BaseProperties choosenProps;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolChoosePlaneAndElement"/> class.
        /// </summary>
        /// <param name="doc">Document to work with. </param>
        /// <param name="foil">Current construction level. </param>
        /// <param name="undoText">Undo text. </param>
        /// <param name="baseObjectType">Base object type. </param>
        /// <param name="mainProps">Main properties to be used. </param>
        public ToolChoosePlaneAndElement(Document doc, BFoil foil, string undoText, System.Type baseObjectType, BaseProperties mainProps)
            : base(doc, foil, undoText)
        {
            // Properties are looked up only when no main properties are given; if the lookup finds
            // none choosenProps stays null. Given main properties are stored as they are.
            if (mainProps == null)
            {
                // The first properties entry registered for the object type is taken.
                BasePropertiesCollList list = Application.BaseProps.FindBasePropertiesList(baseObjectType, 0);
                if (list.Count > 0)
                    choosenProps = list[0];
            }
            else
                choosenProps = mainProps;

            parentElements = new List<System.Guid>();
        }

        /// <summary>
        /// TransferPoint
        /// </summary>
        /// <param name="point">Point.</param>
        /// <returns>Tool.Result.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            // The base call is expected to leave the chosen plane in ResultingObject; below it is
            // read with "as Plane", so anything else becomes a null plane in the bundle.
            base.TransferPoint(point);

            SnapInfo info = SnapInfo;
            BaseObject element = null;
            if (info != null && info.Count > 0)
            {

                // Every entry with a 3D snap object is searched, so the element from the last such
                // entry wins. An entry that matches nothing can reset element to null.
                for (int index = 0; index < info.Count; index += 1)
                {
                    if (info[index].SnapObject3D != null)
                    {
                        element = document.FindBaseObjectByGuid(info[index].SnapObject3D.GUID) as BaseObject;
                        if (element == null)
                        {
                            ISceneNode node = info[index].SnapObject3D.Parent;
                            for (; node != null; node = node.Parent)
                            {
                                element = document.FindBaseObjectByGuid(node.GUID) as BaseObject;
                                if (element != null)
                                    break;
                            }
                        }
                    }
                }

                // Any snap data at all ends the pick, even when no element was found.
                ResultingObject = new ResultingObjects(ResultingObject as Plane, element, new Poly3ExList());
                return Result.Object;
            }
            else if (ChosenPlane != null)
            {
                // Without snap data, a plane chosen on an earlier click still ends the pick, with
                // a null element.
                ResultingObject = new ResultingObjects(ResultingObject as Plane, element, new Poly3ExList());
                return Result.Object;
            }
            
            return Result.GoOn;
        }

        public override BasePropertiesCollList Properties
        {
            get
            {
                // A new list is built on each read, with exactly one entry, choosenProps.
                BasePropertiesCollList list = new BasePropertiesCollList { choosenProps };
                return list;
            }
        }
    }
    
    /// <summary>
    /// Result bundle of a plane pick: plane, picked element or parent GUID list, and polygons.
    /// Fields are set only in the constructors.
    /// </summary>
    public class ResultingObjects
    {
        private readonly Plane plane;
        private readonly BaseObject element;
        private readonly List<System.Guid> parentElements;
        private readonly Poly3ExList polys;

        internal ResultingObjects(Plane p, BaseObject e, Poly3ExList o)
        {
            plane = p;
            element = e;
            polys = o;
        }

        /// <summary>
        /// This variant leaves element null and stores the GUID list instead.
        /// </summary>
        internal ResultingObjects(Plane p, List<System.Guid> l, Poly3ExList o)
        {
            plane = p;
            parentElements = l;
            polys = o;
        }

        public BaseObject Element
        {
            get { return element; }
        }

        public Plane Plane
        {
            get { return plane; }
        }

        public Poly3ExList Polys
        {
            get { return polys; }
        }
    }
}
