using System;

namespace Cad.CyMath
{
	/// <summary>A 3D geometry that can be copied into one of its kind.</summary>
	public interface IGeo3D : ICloneable
	{
		/// <summary>Takes the values of geo, which is of the same type.</summary>
		void CopyValuesFrom(IGeo3D geo);
	}

	/// <summary>Something that can be transformed and clamped to a coordinate range.</summary>
	public interface ITransformable
	{
		void Transform(Matrix4 matrix);
		/// <summary>Clamps all coordinates into [minVal, maxVal].</summary>
		void ClipBounds(double minVal, double maxVal);
	}

	/// <summary>A 2D geometry that can be copied.</summary>
	public interface IGeo2D : ICloneable
	{
	}
}
