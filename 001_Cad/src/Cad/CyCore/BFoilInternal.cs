/*
 * Defines a foil that cannot be selected. Its document constructor passes selectable as false and
 * creates no FoilProperties. Its clone methods return this same subtype, so undo copies and
 * duplicates are also internal foils.
 */
namespace Cad.CyCore
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents an internal, non-selectable foil.
	/// </summary>
	[Serializable]
	public class BFoilInternal : BFoil
	{
		#region Construction

		public BFoilInternal(Document doc, string name, WorkingPlane workingPlane)
			: base(doc, name, workingPlane, false)
		{
		} // BFoilInternal(Document, String, WorkingPlane)

		public BFoilInternal(BFoilInternal source)
			: base(source)
		{
		} // BFoilInternal(BFoilInternal)

		protected BFoilInternal(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		} // BFoilInternal(SerializationInfo, StreamingContext)

		#endregion


		/// <summary>
		/// The GUID is kept so the undo copy stands for the same foil.
		/// </summary>
		public override object CloneUndo()
		{
			return new BFoilInternal(this);
		} // CloneUndo()

		/// <summary>
		/// A new GUID makes the duplicate a separate foil.
		/// </summary>
		public override object Clone()
		{
			return new BFoilInternal(this) { objectGuid = Guid.NewGuid() };
		} // Clone()
	} // BFoilInternal
} // Cad.CyCore
