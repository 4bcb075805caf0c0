/*
 * Holds one front-view display entry: either a single V2DPolygon or a list of 2D objects, together
 * with editable, selectable and deleted flags and a free Tag. The polygon constructor also creates
 * an empty object list, so V2DObjects is never null for that kind. The list constructor leaves
 * Poly null. Selectable is set to true by both constructors.
 */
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
		private readonly V2DPolygon _poly;
		private readonly V2DObjectList _v2dObjects;
		private readonly bool _editable;
		private readonly bool _selectable;
		#endregion
		#region Konstruktoren
		/// <summary>
		/// Konstruktor für Polygone.
		/// </summary>
		public FrontViewDisplayItem(V2DPolygon poly, bool editable = true)
		{
			_editable = editable;
			_selectable = true;
			_poly = poly;
			_v2dObjects = new V2DObjectList();
		}
		/// <summary>
		/// Konstruktor für Listen.
		/// </summary>
		public FrontViewDisplayItem(V2DObjectList list, bool editable = true)
		{
			_editable = editable;
			_selectable = true;
			_v2dObjects = list;
		}
		#endregion
		#region Eigenschaften
		public bool Editable
		{
			get { return this._editable; }
		}
		public bool Selectable
		{
			get { return this._selectable; }
		}
		public bool Deleted { get; set; }
		public V2DPolygon Poly
		{
			get { return this._poly; }
		}
		public V2DObjectList V2DObjects
		{
			get { return this._v2dObjects; }
		}
		public object Tag { get; set; }
		#endregion
		#region ISerializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{

		}
		#endregion
	}
}
#pragma warning restore SA1611 // Dok-Kommentare mйssen Parameter enthalten
