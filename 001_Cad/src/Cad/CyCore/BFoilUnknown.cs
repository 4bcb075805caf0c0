namespace Cad.CyCore
{
	using System;
	using System.Runtime.Serialization;
	using Cad.CyUtil.IO;

	/// <summary>
	/// Represents a foil whose file data could not be interpreted and is kept as it was read.
	/// </summary>
	[Serializable]
	internal class BFoilUnknown : BFoil
	{
		/// <summary>The unrecognized foil data.</summary>
		private FileChunk foilChunk;

		#region Construction

		public BFoilUnknown(Document doc, FileChunk unknownFoilChunk)
			: base(doc, string.Empty, null, false, false)
		{
			// A copy of the chunk is kept, so the caller keeps ownership of its own chunk.
			foilChunk = (FileChunk)unknownFoilChunk.Clone();
		} // BFoilUnknown(Document, FileChunk)

		public BFoilUnknown(BFoilUnknown source)
			: base(source)
		{
			// The chunk is shared with the source, not copied; undo and normal clones therefore
			// use the same chunk.
			foilChunk = source.foilChunk;
		} // BFoilUnknown(BFoilUnknown)

		/// <summary>
		/// foilChunk is not restored here, so it is null after deserialization.
		/// </summary>
		protected BFoilUnknown(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		} // BFoilUnknown(SerializationInfo, StreamingContext)

		#endregion

		public override object CloneUndo()
		{
			return new BFoilUnknown(this);
		} // CloneUndo()

		public override object Clone()
		{
			return new BFoilUnknown(this) { objectGuid = Guid.NewGuid() };
		} // Clone()

		/// <summary>
		/// Gets the unrecognized foil data.
		/// </summary>
		public FileChunk FoilChunk
		{
			get { return foilChunk; }
		} // FoilChunk
	} // BFoilUnknown
} // Cad.CyCore
