using Brivelin.CyMath;
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore.Tools
{
    #region ToolChoosePlaneAndElement

    /// <summary>
    /// Provides a base class for tools with userdefined plane and document element.
    /// </summary>
    public class ToolChoosePlaneAndElement : ToolChoosePlane
    {
        #region members

        /// <summary>
        /// The GUIDs of the parent elements.
        /// </summary>
        protected System.Collections.Generic.List<System.Guid> parentElements;
        private readonly BaseProperties m_mainProps;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolChoosePlaneAndElement"/>
        /// class for a <paramref name="doc"/>.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="foil">The foil to cut.</param>
        /// <param name="undoText">The undo name.</param>
        /// <param name="baseObjectType">The document element type.</param>
        /// <param name="mainProps">The main properties of the document element.</param>
        public ToolChoosePlaneAndElement(Document doc, BFoil foil, string undoText, System.Type baseObjectType, BaseProperties mainProps):
            base(doc, foil, undoText)
        {
            // When no properties are passed, the first registered properties list for the element
            // type is used; if that list is empty, m_mainProps stays null.
            if (mainProps == null)
            {
                // create new main bsurf properties
                Brivelin.CyCore.Collections.BasePropertiesCollList propList = Application.BaseProps.FindBasePropertiesList(baseObjectType, 0);
                if (propList.Count > 0)
                    m_mainProps = propList[0];
            }
            else
                m_mainProps = mainProps;
            parentElements = new System.Collections.Generic.List<System.Guid>();
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// Transfers the point by the tool.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>The result of processing.</returns>
        protected override Tool.Result TransferPoint(Vector3 point)
        {
            base.TransferPoint(point);
            SnapInfo snapInfo = this.SnapInfo;
            BaseObject boat = null;
            
            // Any snap hit ends the tool at once. When several hits exist, the last hit that has a
            // 3D object decides the element.
            if (snapInfo != null && snapInfo.Count > 0)
            {
                for (int i = 0; i < snapInfo.Count; i++)
                {
                    if (snapInfo[i].SnapObject3D != null)
                    {
                        // If the snapped node is not a document element itself, its parents are
                        // searched upward until one is found; the result may still be null.
                        boat = document.FindBaseObjectByGuid(snapInfo[i].SnapObject3D.GUID) as BaseObject;
                        if (boat == null)
                        {
                            Brivelin.CyVisu.Public.ISceneNode node = snapInfo[i].SnapObject3D.Parent;
                            while (node != null)
                            {
                                // For the child node, it looking for the object extent node!
                                boat = document.FindBaseObjectByGuid(node.GUID) as BaseObject;
                                if (boat != null)
                                {
                                    break;
                                }
                                // Next
                                node = node.Parent;
                            }
                        }
                    }
                }
                ResultingObject = new ResultingObjects(ResultingObject as Plane, boat, new Poly3ExList());
                return Tool.Result.Object;
            }

			// This path only runs without snap hits, so boat is always null here.
			if (ChosenPlane != null)
			{
                // First object choosen, go on, select the 3D object the 2D object is projected on
                ResultingObject = new ResultingObjects(ResultingObject as Plane, boat, new Poly3ExList());
				return Tool.Result.Object;
			}
            return Tool.Result.GoOn;
        } // TransferPoint

        /// <summary>
        /// Gets the properties of this instance.
        /// </summary>
        /// <value>The properties of this instance. This value can be <c>empty</c>, but not null.</value>
        public override Brivelin.CyCore.Collections.BasePropertiesCollList Properties
        {
            get
            {
                // The list always has one entry, which is null when no main properties were found.
                return new Brivelin.CyCore.Collections.BasePropertiesCollList() { m_mainProps };
            }
        }

        #endregion
    } // class ToolChoosePlaneAndElement

    #endregion
}
