/*
 * Contract for objects that can belong to a BBaseObjectGroup: a settable parent link, cloning
 * alone or together with children into a list, callbacks after group serialization, dissolving and
 * document insertion, the visual scene node, a 2D polygon for a ViewMan2D, and flags controlling
 * exclusion, hiding in the group and saving as a group.
 */
using System.Collections.Generic;
using Cad.CyCore;
using Cad.CyVisu.Public;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Groups
{
	public interface IGroupableBaseObject
	{
		BBaseObjectGroup ParentGroupObject { get; set; }

		object Clone();

		void AfterGroupSerialization(BBaseObjectGroup parentGroup);
		void AfterGroupDissolved();
		void FinalizeGroupDissolving(bool move);

		List<IGroupableBaseObject> CloneChildWithChildren(List<IGroupableBaseObject> objects);

		bool IsCloned { get; set; }

		ISceneNode VisuObject { get; }

        bool Exclude { get; set; }
		bool Dissolve { get; }

		bool SaveAsGroup { get; set; }

		bool HideInGroup { get; }

		void GroupAddChildren(List<IGroupableBaseObject> elementList);

		Poly2 GetPoly2D(ViewMan2D viewMan2D);

		void CheckListforChildren(List<IGroupableBaseObject> list);

		void UpdateObjectGuid();

		void AfterGroupsElementDocInserted();

		bool VisuObjectReverted { get; }
    }
}
