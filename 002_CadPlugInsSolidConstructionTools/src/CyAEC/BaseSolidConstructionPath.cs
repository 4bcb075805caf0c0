using System;
using System.Runtime.Serialization;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.MiveTro;

namespace Cad.CyAEC.Elements.PathConstruction
{
	/// <summary>
	/// A solid made by sweeping the profile of its PathConstructionProperties along their path.
	/// </summary>
	[Serializable]
	public class BaseSolidConstructionPath : BConstructionalElement
	{
		/// <summary>
		/// Creates the element with its own copy of the properties.
		/// </summary>
		public BaseSolidConstructionPath(Document doc, BasePropertiesCollList properties) : base(doc)
		{
			objectProps = properties.Copy();
			objectProps.PV(this);
		}

		public BaseSolidConstructionPath(BaseSolidConstructionPath source) : base(source)
		{
		}

		protected BaseSolidConstructionPath(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		private PathConstructionProperties PathProps
		{
			get { return objectProps.GetTypedObject(typeof(PathConstructionProperties)) as PathConstructionProperties; }
		}

		/// <summary>
		/// Sweeps the profile, turned a quarter about its centre, along the connected path.
		/// </summary>
		public override void ConstructSolidGeometry()
		{
			ClearSolidGeometry();
			solidFacePolys.Clear();
			PathConstructionProperties props = PathProps;
			if (props == null || props.Path == null || props.Path.Count == 0)
				return;

			Poly3 path = new Poly3();
			path.Points.Add(new Vector3(props.Path[0].p1));
			foreach (Line3 line in props.Path)
				path.Points.Add(new Vector3(line.p2));

			Poly3 profile = new Poly3(props.Face.GetPoly2(true));
			profile.Rotate(profile.GetCenter(), Vector3.unitZ, Math.PI / 2);
			Solid solid = new Solid();
			solid.Sweep(profile, path, 0, 0, 0, 0);
			// The path stays where it was drawn; the moves and turns since then are in the transformation.
			solid.Transform(transformation.Matrix);
			solids.Add(solid);
			solidFacePolys.AddRange(solid.FacesPolys());
		}

		public override void OnReconstructSolidGeometry()
		{
			ConstructSolidGeometry();
		}

		public override object CloneUndo()
		{
			return new BaseSolidConstructionPath(this);
		}

		public override object Clone()
		{
			return new BaseSolidConstructionPath(this);
		}
	}
}
