using System;
using System.Runtime.Serialization;

using Cad.CyMath;
using Cad.CyMath.Geo3D;

using Cad.CyUtil;

namespace Cad.CyCore 
{
	/// <summary>
	/// A WorkingPlane is a plane with arbitrary normal direction, on which drawings can
    /// be created. Input is then simplified as the three-dimensional pointer are reduced
    /// to a 2D-Position.
	/// </summary>
	[Serializable]
	public class WorkingPlane : ISerializable 
	{
		// The point which lays on the WorkingPlane
		protected Vector3 p0;
		// normal vector of WorkingPlane
		protected Vector3 normal;
		// name of WorkingPlane
		protected string name;

		/// <summary>
		/// Basic constructor
		/// </summary>
		/// <param name="name">name of the WorkingPlane</param>
        /// <exception cref="BaseArgumentNullException">, when name is NULL</exception>
		public WorkingPlane(string name) 
		{
			// The default plane passes through the origin with normal +Z, which is the XY plane.
			if(name == null)
				throw new BaseArgumentNullException("name");
			this.p0 = new Vector3(0, 0, 0);
			this.normal = new Vector3(0, 0, 1);
			this.name = name;
		}
        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="name">The new name of the WorkingPlane</param>
        /// <param name="planePoint">Point which lays on the new <see cref="WorkingPlane"/></param>
        /// <param name="normal">Normal of the new <see cref="WorkingPlane"/></param>
        ///<exception cref="BaseArgumentNullException">, when name is NULL</exception>
        ///<exception cref="BaseArgumentNullException">, when planePoint is NULL</exception>
        ///<exception cref="BaseArgumentNullException">, when normal is NULL</exception>
		public WorkingPlane(string name, Vector3 planePoint, Vector3 normal) 
		{
			if(name == null)
				throw new BaseArgumentNullException("name");
			if(planePoint == null)
				throw new BaseArgumentNullException("planePoint");
			if(normal == null)
				throw new BaseArgumentNullException("normal");

			this.p0 = planePoint;
			// The normal is stored at unit length, so the dot products in Intersect compare
			// against a unit vector.
			this.normal = normal.Normalized();
			this.name = name;
		}
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source">The WorkingPlane to copy</param>
		public WorkingPlane(WorkingPlane source) {
			this.p0 = source.p0.Clone() as Vector3;
			this.normal = source.normal.Clone() as Vector3;
			this.name = source.name.Clone() as string;
		}
		/// <summary>
		/// Copy constructor wiith customized name property
		/// </summary>
		/// <param name="name">The new name</param>
		/// <param name="source">The WorkingPlane to copy</param>
		public WorkingPlane(string name, WorkingPlane source) {
			this.p0 = source.p0.Clone() as Vector3;
			this.normal = source.normal.Clone() as Vector3;
			this.name = name.Clone() as string;
		}
		#region ISerializable Members
		/// <summary>
		/// Serialzation constructor
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Serialization context</param>
		protected WorkingPlane(SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// The key names must match GetObjectData. The stored normal is taken as is and not
			// normalized again.
			this.p0 = (Vector3) info.GetValue("PlanePoint",typeof(Vector3));
			this.normal = (Vector3) info.GetValue("Normal",typeof(Vector3));
			this.name = (string) info.GetValue("Name",typeof(string));
		}
		/// <summary>
		/// Name of this WorkingPlane
		/// </summary>
		public string Name 
		{
			get { return this.name; }
			set { if(value != null) this.name = value; }
		}
		/// <summary>
		/// Any point that is on the WorkingPlane
		/// </summary>
		public Vector3 PlanePoint 
		{
			get { return this.p0;}
		}
		/// <summary>
		/// Normal of the Plane
		/// </summary>
		public Vector3 Normal 
		{
			get { return this.normal; }
		}

		/// <summary>
		/// Intersect the WorkingPlane with a <see cref="Line3"/>
		/// </summary>
		/// <param name="line">The line to intersect with the WorkingPlane</param>
		/// <param name="intersection">Output parameter - The point of intersection</param>
		/// <returns>
		/// Will return <c>true</c> if line intersects with WorkingPlane, otherwise <c>false</c>
		/// </returns>
		public bool Intersect(Line3 line, out Vector3 intersection)
        {
			intersection = null;
			
			// d runs from p2 to p1. The line is treated as infinite, so the result is not clamped
			// to the segment.
			Vector3 d = line.p1 - line.p2;
			double t = Vector3.DotProduct(this.normal, d);
			
			// With a unit normal, this rejects lines where |cos| of the angle between d and the
			// normal is at most 1e-5, i.e. lines (nearly) parallel to the plane. A zero-length
			// line also fails, since 0 > 0 is false.
			if ((t * t) > 1.0000000000000002e-10 * Vector3.DotProduct(d, d)) 
            {			
				// Here t is the parameter on p2 + t*d. Example: plane z=0 with normal (0,0,1),
				// p2=(0,0,2), p1=(0,0,1). Then d=(0,0,-1), t=-2/-1=2, and the result is (0,0,0).
				t = Vector3.DotProduct(this.normal, (this.p0 - line.p2)) / t;
                intersection = t * d + line.p2;				
				return true;
			}									
			else 
                return false;
		}

		/// <summary>
		/// for serialization
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
			info.AddValue("PlanePoint", this.p0);
			info.AddValue("Normal", this.normal);
			info.AddValue("Name", this.name);
			//no deserializationcallback as all values are serializable
		}
		#endregion
	}
}
