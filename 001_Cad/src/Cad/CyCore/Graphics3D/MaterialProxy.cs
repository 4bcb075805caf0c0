/*
 * Wraps a MaterialList so that one holder's materials can be copied onto another's, slot by slot.
 * Both copy directions walk the two lists over their common length. At each index they copy the
 * source material into the destination material, which is updated in place rather than replaced.
 */
using System;
using Cad.CyUtil;
using Cad.CyVisu.Collections;

namespace Cad.CyCore.Graphics3D
{
    public class MaterialProxy : ICopyable<MaterialProxy>
    {
        #region fields and properties.
        /// <summary>
        /// The wrapped list: the copy methods change the materials it holds, not the list itself.
        /// </summary>
        private MaterialList materials;

        public MaterialProxy(MaterialList materialList)
        {
            this.materials = materialList;
        }
        public MaterialList Materials
        {
            get
            {
                return this.materials;
            }
            set
            {
                this.materials = value;
            }
        }
        #endregion

        #region ICopyable<MaterialProxy> Member
        public void CopyValuesTo(MaterialProxy destination)
        {
            if (destination == null || destination.materials == null)
            {// throw exception!
                throw new BaseArgumentNullException("destination");
            }

            MaterialList sourceMaterialList = this.materials;
            MaterialList destroyMaterialList = destination.materials;
            // Only indices present in both lists are copied, and null slots on either side are
            // skipped. With 3 source and 2 destination materials, indices 0 and 1 are copied and
            // the third source material is ignored.
            int i = System.Math.Min(sourceMaterialList.Count, destroyMaterialList.Count);
            for (int n = 0; n < i; ++n)
            {
                if (sourceMaterialList[n] != null && destroyMaterialList[n] != null)
                {
                    sourceMaterialList[n].CopyTo(destroyMaterialList[n], false);
                }
            }
        }
        public void CopyValuesFrom(MaterialProxy source)
        {
            if (source == null || source.materials == null)
            {// throw exception!
                throw new BaseArgumentNullException("source");
            }

            MaterialList sourceMaterialList = source.materials;
            MaterialList destroyMaterialList = this.materials;
            // This is the same walk as CopyValuesTo with the roles swapped, so a.CopyValuesFrom(b)
            // has the effect of b.CopyValuesTo(a).
            int i = Math.Min(sourceMaterialList.Count, destroyMaterialList.Count);
            for (int n = 0; n < i; ++n)
            {
                if (sourceMaterialList[n] != null && destroyMaterialList[n] != null)
                {
                    sourceMaterialList[n].CopyTo(destroyMaterialList[n], false);
                }
            }
        }
        #endregion

    }
}
