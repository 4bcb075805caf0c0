// Stands in for the public interfaces of the 3D scene graph and renderer (Cad.CyVisu.Public).
using System;
using System.Collections.Generic;
using System.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;

namespace Cad.CyVisu.Public
{
	/// <summary>The bounds of a node in world space.</summary>
	public interface IBounds
	{
		Vector3 BoxMin { get; }
		Vector3 BoxMax { get; }
		double BoxWidth { get; }
		double BoxDepth { get; }
		double BoxHeight { get; }
		Vector3 SphereCenter { get; }
		double SphereRadius { get; }
		bool Empty { get; }
	}

	/// <summary>Moves, turns and scales a node.</summary>
	public interface ITransformControl
	{
		Transform3D GetTransform();
		void SetTransform(Transform3D transform);
		void SetTransform(Matrix4 matrix);
		void Reset();
		void ResetScale();
		void MoveBy(Vector3 delta);
		void MoveTo(Vector3 position);
		void Rotate(Vector3 center, Vector3 axis, double angle);
		void RotateZ(Vector3 center, double angle);
		void ScaleBy(Vector3 scale);
		void ScaleBy(double x, double y, double z);
	}

	/// <summary>The triangles of a geometry node.</summary>
	public interface IDisplayList
	{
		int VertexCount { get; }
		int FaceCount { get; }
		void GetVertex(int index, Vector3 vertex);
		void GetFace(int index, ref int v1, ref int v2, ref int v3);
	}

	/// <summary>A node of the scene graph.</summary>
	public interface ISceneNode : IDisposable
	{
		Guid GUID { get; set; }
		string Name { get; set; }
		object Tag { get; set; }
		ISceneNode Parent { get; }
		ISceneNode Root { get; }
		Transform3D TextureTransform { get; set; }
		int ChildCount { get; }
		ISceneNode GetChild(int index);
		void AddChild(ISceneNode child);
		void RemoveChild(ISceneNode child);
		void RemoveChildren();
		bool Visible { get; set; }
		bool Selectable { get; set; }
		bool IsInternal { get; set; }
		bool LockDispose { get; set; }
		DropMode DropMode { get; set; }
		IMaterial Material { get; set; }
		List<ColoredLine3> Lines3D { get; }
		ITransformControl TransformControl { get; }
		Transform3D WorldTransform { get; }
		IBounds WorldBounds { get; }
		IDisplayList DisplayList { get; }
		Vector3 GetWorldExtends();
		Vector3 GetWorldPosition();
		void InvalidateBounds(bool recursive);
		void InvalidateTransform(bool recursive);
		void ExtractMaterials(IMaterialList list);
		void ExtractLights(ISceneNodeList list);
		ISceneNode Clone();
	}

	/// <summary>A node that groups others.</summary>
	public interface IGroupNode : ISceneNode { }

	/// <summary>A node that holds faces.</summary>
	public interface IGeometryNode : ISceneNode
	{
		void ClearGeometry();
		int AddVertex(Vector3 vertex);
		void AddFace(int v1, int v2, int v3);
		void AddPolygon(Poly3 poly);
		void AddPolygons(IEnumerable<Poly3> polys);
	}

	/// <summary>A light of the scene.</summary>
	public interface ILightNode : ISceneNode
	{
		bool Enabled { get; set; }
		double Intensity { get; set; }
		double AmbientIntensity { get; set; }
		Color4 LightColor { get; set; }
		Vector3 Direction { get; set; }
		Vector3 Position { get; set; }
		double Radius { get; set; }
		bool CastsShadows { get; set; }
		bool CastsSmoothShadows { get; set; }
	}

	/// <summary>The camera that a renderer looks through.</summary>
	public interface ICameraNode : ISceneNode
	{
		Vector3 Position { get; set; }
		Vector3 Target { get; set; }
		Vector3 Up { get; set; }
		Vector3 Direction { get; }
		double FieldOfView { get; set; }
		bool Ortho { get; set; }
		double Phi { get; }
		double Psi { get; }
		void SetPhiPsi(double phi, double psi);
		void MoveTo(Vector3 position);
	}

	/// <summary>A texture image.</summary>
	public interface ITexture : IDisposable
	{
		Guid GUID { get; set; }
		string Name { get; set; }
		string FileName { get; set; }
		Image Image { get; }
	}

	/// <summary>The surface look of a node.</summary>
	public interface IMaterial : IDisposable
	{
		Guid GUID { get; set; }
		Guid NameGUID { get; }
		string Name { get; set; }
		bool LockDispose { get; set; }
		Color4 BaseColor { get; set; }
		Color4 EmissiveColor { get; set; }
		double Transparency { get; set; }
		bool TwoSided { get; set; }
		ITexture BaseTexture { get; set; }
		ITexture NormalMap { get; set; }
		void CopyFrom(IMaterial material);
		IMaterial Clone(bool sameGuid);
	}

	/// <summary>The root of a scene.</summary>
	public interface ISceneGraph : IDisposable
	{
		ISceneNodeList Objects { get; }
		bool Empty { get; }
		IBounds WorldBounds { get; }
		IEnumerable<IDisplayList> DrawableObjects { get; }
		void AddObject(ISceneNode node);
		void RemoveObject(ISceneNode node);
	}
}
