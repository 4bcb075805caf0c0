// Stands in for the public interfaces of the 3D scene graph and renderer (Cad.CyVisu.Public).
using System;
using System.Collections.Generic;
using System.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.IO;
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
		bool Empty { get; }
		void AddPoint(double x, double y, double z);
		void AddBounds(IBounds bounds);
		void InverseTransform(Transform3D transform);
		bool IntersectsBounds(IBounds bounds);
		bool EnclosesBounds(IBounds bounds);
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
		void RotateZ(double angle);
		void Rotate(double angle);
		void MoveTo(double x, double y, double z);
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
		void GetFaceNormal(int index, Vector3 normal);
		IMaterial Material { get; }
		ISceneNode SceneNode { get; }
	}

	/// <summary>A dimension line between two points, drawn with a node.</summary>
	[Serializable]
	public class Measurement3D
	{
		public ISceneNode Node1, Node2;
		public Vector3 Position1 = new Vector3(), Position2 = new Vector3();
		public string Label;
		public double Factor = 1;
		public int TextHeight = 12;
		public Color4 Color;
		public bool Selected;
	}

	/// <summary>The dimension lines of a node.</summary>
	public interface IMeasurement3DCollection : IList<Measurement3D> { }

	/// <summary>A text drawn at a geometry node.</summary>
	[Serializable]
	public class Text3DData
	{
		public string Text;
		public Font Font;
		public Color Color;
		public bool StayOnTop;
		public double Size;
		public Vector3 WorldPosition = new Vector3();

		public Text3DData(string text, Font font, Color color, bool stayOnTop, double size)
		{
			Text = text;
			Font = font;
			Color = color;
			StayOnTop = stayOnTop;
			Size = size;
		}
	}

	/// <summary>A node of the scene graph.</summary>
	public interface ISceneNode : IDisposable, ICloneable
	{
		Guid GUID { get; set; }
		string Name { get; set; }
		object Tag { get; set; }
		ISceneNode Parent { get; set; }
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
		FileChunkList NonVisualChunks { get; set; }
		IMeasurement3DCollection Measures { get; }
		bool Selected { get; set; }
		bool IsSelected { get; }
		bool Highlighted { get; set; }
		bool IsHighlighted { get; }
		bool Transparent { get; set; }
		bool Moveable { get; set; }
		bool HasGhost { get; set; }
		Vector3 GhostOffset { get; set; }
		int SolidMaterialIndex { get; set; }
		double DefaultZ { get; set; }
		bool HasSnapPoints { get; }
		void HardCenterObject();
		void HardTranslate(Vector3 delta);
		void ApplyTransformToGeometry();
		void RevertFaces(bool recursive = true);
		void WeldMaterials();
		void WeldGeometry();
		void ReassignMaterials(IMaterialList materials);
		void ExtractSnapPoints(Vector3List points, bool verticesOnly);
		bool GetRayIntersection(Ray ray, ref ISceneNode node, Vector3 point, Vector3 normal, Vector2 texture, out int face);
		Vector3 GetWorldExtends();
		Vector3 GetWorldPosition();
		void InvalidateBounds(bool recursive);
		void InvalidateTransform(bool recursive);
		void ExtractMaterials(IMaterialList list);
		void ExtractLights(ISceneNodeList list);
		ISceneNode Clone(bool copyMaterials, bool sameGuids);
	}

	/// <summary>A node that groups others.</summary>
	public interface IGroupNode : ISceneNode { }

	/// <summary>A node that holds faces.</summary>
	public interface IGeometryNode : ISceneNode
	{
		void ClearGeometry();
		int AddVertex(Vector3 vertex);
		int AddVertex(Vector3 vertex, Vector2 texture);
		void AddFace(int v1, int v2, int v3);
		void AddFace();
		void AddPolygon(Poly3 poly);
		void AddPolygons(IEnumerable<Poly3Ex> polys);
		List<Text3DData> TextData { get; }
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
		int ShadowSamples { get; set; }
		double Power { get; set; }
		double ConstantAttenuation { get; set; }
		double LinearAttenuation { get; set; }
		double QuadraticAttenuation { get; set; }
		double CutoffAngle { get; set; }
		double CutoffExponent { get; set; }
		bool HasPosition { get; }
		bool HasDirection { get; }
		bool HasCone { get; }
		bool HasAmbient { get; }
		bool HasDistanceAttenuation { get; }
		LightFactory Factory { get; }
	}

	/// <summary>The kind of a light, by the name it was made with.</summary>
	[Serializable]
	public class LightFactory
	{
		public LightFactory(string name) { Name = name; }
		public string Name { get; }
	}

	/// <summary>The camera that a renderer looks through.</summary>
	public interface ICameraNode : ISceneNode
	{
		Vector3 Position { get; set; }
		Vector3 Target { get; set; }
		Vector3 Up { get; set; }
		Vector3 Direction { get; set; }
		double FieldOfView { get; set; }
		bool Ortho { get; set; }
		double Phi { get; set; }
		double Psi { get; set; }
		void SetPhiPsi(double phi, double psi);
		void MoveTo(Vector3 position);
		void MoveTo(double x, double y, double z);
	}

	/// <summary>A texture image.</summary>
	public interface ITexture : IDisposable
	{
		Guid GUID { get; set; }
		string Name { get; set; }
		string FileName { get; set; }
		Image Image { get; }
		int Width { get; }
		int Height { get; }
	}

	/// <summary>The surface look of a node.</summary>
	public interface IMaterial : IDisposable, ICloneable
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
		bool HasTexture { get; }
		bool HasNormalMap { get; }
		Color4 SpecularColor { get; set; }
		double DiffuseIntensity { get; set; }
		double SpecularIntensity { get; set; }
		double EmissiveIntensity { get; set; }
		double Shininess { get; set; }
		double Refraction { get; set; }
		double TextureMix { get; set; }
		bool TextureModulation { get; set; }
		double NormalMapGain { get; set; }
		bool ReflectionMap { get; set; }
		bool IsReflective { get; set; }
		void CopyFrom(IMaterial material, bool withGuid);
		void CopyTo(IMaterial material, bool withGuid);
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
		ISceneGraph Clone();
		bool GetRayIntersection(Ray ray, ISceneNodeList excluded, ref ISceneNode node, Vector3 point, Vector3 normal, Vector2 texture, out int face);
	}
}
