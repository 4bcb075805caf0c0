#pragma warning disable SA1611 // Dok-Kommentare mйssen Parameter enthalten
using System;
using System.Runtime.Serialization;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// FVDI For Front Views Display Items.
	/// </summary>
	[Serializable()]
	public class FrontViewDisplayItem : ISerializable
	{
		#region Attribute
		/// <summary>
		/// Fields are fixed at construction; only Deleted and Tag can change afterwards.
		/// </summary>
		private readonly V2DPolygon fPoly;
		private readonly V2DObjectList fVOList;
		private readonly bool fEdit;
		private readonly bool fSel;
		#endregion
		#region Konstruktoren
		/// <summary>
		/// Konstruktor für Polygone.
		/// </summary>
		public FrontViewDisplayItem(V2DPolygon poly, bool editable = true)
		{
			fEdit = editable;
			fSel = true;
			fPoly = poly;
			fVOList = new V2DObjectList();
		}
		/// <summary>
		/// Konstruktor für Listen.
		/// </summary>
		public FrontViewDisplayItem(V2DObjectList list, bool editable = true)
		{
			// The list constructor leaves Poly null.
			fEdit = editable;
			fSel = true;
			fVOList = list;
		}
		#endregion
		#region Eigenschaften
		public bool Editable
		{
			get { return this.fEdit; }
		}
		public bool Selectable
		{
			get { return this.fSel; }
		}
		public bool Deleted { get; set; }
		public V2DPolygon Poly
		{
			get { return this.fPoly; }
		}
		public V2DObjectList V2DObjects
		{
			get { return this.fVOList; }
		}
		public object Tag { get; set; }
		#endregion
		#region ISerializable
		/// <summary>
		/// Writes no data.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{

		}
		#endregion
	}
}
#pragma warning restore SA1611 // Dok-Kommentare mйssen Parameter enthalten
