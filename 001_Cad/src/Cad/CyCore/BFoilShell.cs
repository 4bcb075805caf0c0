namespace Cad.CyCore
{
	using System;
	using System.Runtime.Serialization;
	using Cad.CyCore.Collections;
	using Cad.CyCore.UndoRedo;
	using Cad.CyMath;
	using Cad.CyCore.Resources;

	/// <summary>
	/// Represents a shell foil.
	/// </summary>
	[Serializable]
	public class BFoilShell : BFoil
	{
		/// <summary>
		/// Construct a new <see cref="BFoilShell"/>
		/// </summary>
		/// <param name="doc">Document.</param>
		/// <param name="workingPlane">Working plane.</param>
		public BFoilShell(Document doc, WorkingPlane workingPlane)
			: base(doc, ResourceHelper.GetString("strFoilShellName"), workingPlane, true, true)
		{
		} // BFoilShell(Document, WorkingPlane)

		public BFoilShell(BFoilShell source)
			: base(source)
		{
		} // BFoilShell(BFoilShell)

		protected BFoilShell(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		} // BFoilShell(SerializationInfo, StreamingContext)

		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			// The old level must be read before base.OnAppliedData writes the new level into the
			// plane.
			double oldLevel = workingPlane.PlanePoint.z;

			base.OnAppliedData(eventArgs);

			FoilProperties fp = objectProps.GetTypedObject(typeof(FoilProperties)) as FoilProperties;

			if (fp != null)
			{
				// move all objects by the level difference
				double levelDelta = fp.Level - oldLevel;

				if (!Util.NearZero(levelDelta))
				{
					Vector3 moveVector = new Vector3(0, 0, levelDelta);

					foreach (IBaseObject ib in baseObjectList)
						ib.Move(moveVector, false);
				}
			}
		} // OnAppliedData(AppliedDataEventArgs)

		public override object CloneUndo()
		{
			return new BFoilShell(this);
		} // CloneUndo()

		public override object Clone()
		{
			return new BFoilShell(this) { objectGuid = Guid.NewGuid() };
		} // Clone()

		/// <summary>
		/// Updates related <see cref="BaseObject"/>s due to a mutation
		/// indirectly.
		/// </summary>
		/// <param name="objects"><see cref="BaseObject"/>s.</param>
		/// <param name="initializeResult">Use the object, which was returned by <see cref="InitializeMutationUpdate"/>.</param>
		public override void FinalizeMutationUpdate(BaseObjectCollList objects, FoilUpdateResult initializeResult)
		{
			// objects is not checked for null, and objectDocument is used unchecked below.
			foreach (IBaseObject ibaseObject in objects)
			{
				BaseObject baseObject = (BaseObject)ibaseObject;

				// only process baseObjects which belong to this foil
				if (baseObject.Foil != this)
					continue;

				if (baseObject is IMutatorTarget iMutatorTarget)
				{
					// When the cause is a removal, only targets already mutated are mutated again;
					// otherwise the flag is cleared and the target is mutated only if a mutator
					// still intersects it.
					if (initializeResult != null && initializeResult.UpdateReason == BaseObjectEventDescription.ObjectDocRemoved)
					{
						if (iMutatorTarget.HasBeenMutated)
							iMutatorTarget.DoMutation();
					}
					else
					{
						iMutatorTarget.HasBeenMutated = false;

						if (iMutatorTarget.IsIntersectedByMutator())
							iMutatorTarget.DoMutation();
					}
				}
			}
			if (initializeResult != null && initializeResult.EnableAllViewMans)
			{
				// The flag is cleared for the base call so that refresh is not turned on in the
				// middle; it is set again and turned on once below.
				initializeResult.EnableAllViewMans = false;
				base.FinalizeMutationUpdate(objects, initializeResult);
				initializeResult.EnableAllViewMans = true;
			}
			else
				base.FinalizeMutationUpdate(objects, initializeResult);

			if (initializeResult != null && initializeResult.EnableAllViewMans)
				objectDocument.EnableAllViewMans(true);
		} // FinalizeMutationUpdate(BaseObjectCollList, FoilUpdateResult)
	} // BFoilShell
} // Cad.CyCore
