/*
 * Keeps the links between mutator objects and the objects they affect in step, through static
 * methods alone, as the private constructor allows no instances. Add, Remove and both Collect
 * methods share one walk: the document's DocumentGroup.BaseObjectList, each entry taken as a
 * BFoil, then only the direct children of each foil, where those that implement the mutator or
 * target interface are picked out. A mutator decides through IsObjectInScope which targets it
 * reaches, and each target keeps the mutator in its own MutatorReferences. UpdateMutatorReferences
 * does the same linking for lists the caller supplies instead of walking a document.
 */
using System;

using Cad.CyMath;
using Cad.CyMath.Geo2D;

using Cad.CyUtil;

using Cad.CyGUI;
using Cad.CyCore.Resources;
using Cad.CyCore.V2D;
using System.Linq;
using Cad.CyCore.Collections;

namespace Cad.CyCore
{
    public sealed class Mutation
    {
        private Mutation()
        {
        }

        /// <summary>
        /// Links the mutator to each direct foil child that is an IMutatorTarget and that the
        /// mutator reports as in scope; returns without change when the mutator or its Document is
        /// null.
        /// </summary>
        public static void AddMutatorReferences(IMutatorObject mutatorObject)
        {
            if (mutatorObject == null)
                return;

            Document document = mutatorObject.Document;
            if (document == null)
                return;

            foreach (IBaseObject baseObj in document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = (BFoil)baseObj;
                if (foil != null)
                {
                    foreach (IBaseObject child in foil.BaseObjectList)
                    {
                        IMutatorTarget mutatorTarget = (BaseObject)child as IMutatorTarget;
                        if (mutatorTarget != null)
                        {
                            if (mutatorObject.IsObjectInScope(mutatorTarget))
                            {
                                mutatorTarget.AddMutatorReference(mutatorObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlinks the mutator from every target child without asking IsObjectInScope, so a target
        /// that has left the mutator's scope since it was linked is still cleared.
        /// </summary>
        public static void RemoveMutatorReferences(IMutatorObject mutatorObject)
        {
            if (mutatorObject == null)
                return;

            Document document = mutatorObject.Document;
            if (document == null)
                return;

            foreach (IBaseObject baseObj in document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = (BFoil)baseObj;
                if (foil != null)
                {
                    foreach (IBaseObject child in foil.BaseObjectList)
                    {
                        IMutatorTarget mutatorTarget = (BaseObject)child as IMutatorTarget;
                        if (mutatorTarget != null)
                        {
                            mutatorTarget.RemoveMutatorReference(mutatorObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests every mutator against every target, so the work grows with the product of the two
        /// list sizes, e.g. 3 mutators and 10 targets give 30 scope checks. Entries in
        /// mutatorTargets that are not IMutatorTarget are skipped, and either list being null means
        /// nothing happens.
        /// </summary>
        public static void UpdateMutatorReferences(BaseObjectCollList mutatorObjects, BaseObjectCollList mutatorTargets)
        {
            if (mutatorObjects == null || mutatorTargets == null)
                return;

            foreach (IBaseObject baseObject in mutatorObjects)
            {
                IMutatorObject mutator = (IMutatorObject)baseObject;
                foreach (IBaseObject target in mutatorTargets)
                {
                    IMutatorTarget mutatorTarget = target as IMutatorTarget;
                    if (mutatorTarget != null)
                    {
                        if (mutator.IsObjectInScope(mutatorTarget))
                        {
                            mutatorTarget.AddMutatorReference(mutator);
                        }
                    }
                }

            }
        }



        /// <summary>
        /// Returns null, not an empty list, when the document is null or no direct foil child is a
        /// mutator; the list is created on the first hit.
        /// </summary>
        public static BaseObjectCollList CollectMutatorObjects(Document document)
        {
            if (document == null)
                return null;

            BaseObjectCollList mutatorObjects = null;
            foreach (IBaseObject baseObj in document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = (BFoil)baseObj;
                if (foil != null)
                {
                    foreach (IBaseObject child in foil.BaseObjectList)
                    {
                        IMutatorObject mutatorObject = (BaseObject)child as IMutatorObject;
                        if (mutatorObject != null)
                        {
                            if (mutatorObjects == null)
                                mutatorObjects = new BaseObjectCollList();
                            mutatorObjects.Add(mutatorObject);
                        }
                    }
                }
            }

            return mutatorObjects;
        }


        /// <summary>
        /// Finds targets by their stored references rather than by scope, so it reports what was
        /// linked earlier; returns null when nothing is found or when the mutator or its document
        /// is null.
        /// </summary>
        public static BaseObjectCollList CollectMutatorTargets(IMutatorObject mutatorObject)
        {
            if (mutatorObject == null)
                return null;

            Document document = mutatorObject.Document;
            if (document == null)
                return null;

            BaseObjectCollList mutatorTargets = null;
            foreach (IBaseObject baseObj in document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = (BFoil)baseObj;
                if (foil != null)
                {
                    foreach (IBaseObject child in foil.BaseObjectList)
                    {
                        IMutatorTarget mutatorTarget = (BaseObject)child as IMutatorTarget;
                        // A target whose MutatorReferences is null holds no link and is skipped.
                        if (mutatorTarget != null && mutatorTarget.MutatorReferences != null && mutatorTarget.MutatorReferences.Contains(mutatorObject))
                        {
                            if (mutatorTargets == null)
                                mutatorTargets = new BaseObjectCollList();
                            mutatorTargets.Add(mutatorTarget);
                        }
                    }
                }
            }

            return mutatorTargets;
        }



    }
}
