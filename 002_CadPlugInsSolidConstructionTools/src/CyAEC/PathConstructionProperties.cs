using System;
using System.Runtime.Serialization;
using Cad.CyCore;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;

namespace Cad.CyAEC.Elements.PathConstruction
{
	/// <summary>
	/// Properties of a solid swept along a path: the profile, the path and the segment length.
	/// </summary>
	[Serializable]
	public class PathConstructionProperties : BaseProperties
	{
		/// <summary>Width and height of the rectangular profile.</summary>
		private double width = 0.3, height = 0.3;

		public PathConstructionProperties(Type baseObjectType, int subType) : base(baseObjectType, subType)
		{
			CreateFace(true);
		}

		public PathConstructionProperties(PathConstructionProperties source) : base(source)
		{
			source.CopyValuesTo(this);
		}

		protected PathConstructionProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			width = info.GetDouble("Width");
			height = info.GetDouble("Height");
			SegmentLength = info.GetDouble("SegmentLength");
			Path = (Line3List)info.GetValue("Path", typeof(Line3List));
			CreateFace(true);
		}

		/// <summary>The profile swept along the path.</summary>
		public PathFace Face { get; private set; }

		/// <summary>The path, one line per segment.</summary>
		public Line3List Path { get; set; }

		/// <summary>Length the segments are divided into on the terrain; 0 for none.</summary>
		public double SegmentLength { get; set; }

		/// <summary>
		/// Builds the rectangular profile, centred on the path or standing on it.
		/// </summary>
		public void CreateFace(bool centered)
		{
			double y = centered ? -height / 2 : 0;
			Poly2 outline = new Poly2(4, true);
			outline.Points.Add(new Vector2(-width / 2, y));
			outline.Points.Add(new Vector2(width / 2, y));
			outline.Points.Add(new Vector2(width / 2, y + height));
			outline.Points.Add(new Vector2(-width / 2, y + height));
			Face = new PathFace(outline);
		}

		public override void CopyValuesTo(CyDialogData destination)
		{
			PathConstructionProperties dest = destination as PathConstructionProperties;
			if (dest == null)
				return;
			dest.width = width;
			dest.height = height;
			dest.SegmentLength = SegmentLength;
			dest.Path = Path == null ? null : Path.Copy();
			dest.Face = Face;
		}

		public override object Clone()
		{
			return new PathConstructionProperties(this);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Width", width);
			info.AddValue("Height", height);
			info.AddValue("SegmentLength", SegmentLength);
			info.AddValue("Path", Path);
		}
	}
}
