/*
 * Holds either a V2DPolygon together with an empty object list, or a list of V2D objects with no
 * polygon. It carries an editable flag, a selectable flag that is always true, a settable Deleted
 * mark and a Tag, and GetObjectData writes no data.
 */
using System;
using System.Runtime.Serialization;
using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Measurement
{
	 [Serializable]
	public class FrontViewDisplayItem : ISerializable
	{
		private readonly V2DPolygon pNeu;
		private readonly V2DObjectList tempPointOrLine;
		private readonly bool editable;
		private readonly bool selectable;

		public FrontViewDisplayItem(V2DPolygon poly, bool editable=true)
		{
			this.editable=editable;
			this.selectable=true;
			this.pNeu=poly;
			this.tempPointOrLine=new V2DObjectList();
		}
		public FrontViewDisplayItem(V2DObjectList list, bool editable=true)
		{
			this.editable=editable;
			this.selectable=true;
			this.tempPointOrLine=list;
		}
		public bool Editable => editable;

        public bool Selectable => selectable;

        public bool Deleted { get; set; }

        public V2DPolygon Poly => pNeu;

        public V2DObjectList V2DObjects => tempPointOrLine;

        public object Tag { get; set; }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
		{
		}
	}
}
