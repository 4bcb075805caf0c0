// Stands in for the renderer interfaces of the 3D scene graph (Cad.CyVisu.Public).
using System;
using System.Drawing;
using System.Threading;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;

namespace Cad.CyVisu.Public
{
	/// <summary>The progress of a render; setting Abort stops it.</summary>
	public class RenderProgressEventArgs : EventArgs
	{
		public double Progress;
		public bool Abort;
	}

	/// <summary>What a material chunk holds besides the material.</summary>
	public class MaterialCreationData
	{
		public IMaterial Material;
		public Guid MaterialGuid, TextureGuid, NormalGuid, NameGuid;
		public bool AlreadyLoaded;
	}

	/// <summary>The node picked and moved in a view, and where.</summary>
	public interface IObjectPickedEventArgs
	{
		ISceneNode Node { get; }
		ISceneNode SubNode { get; }
		Vector3 Position { get; }
	}

	/// <summary>Called while a render proceeds.</summary>
	public delegate void ProgressEventFunc(object sender, RenderProgressEventArgs args);

	/// <summary>What a snap caught.</summary>
	public class SnapResult
	{
		public ISceneNode NodeHit;
		public Vector3 PointHit;
		public Line3 LineHit;
		public int FaceHit = -1;
		public Plane PlaneHit;
		public SnapFlags SnappedOn;
		public bool hit;
	}

	/// <summary>Draws a scene as seen by a camera into a window.</summary>
	public interface IRenderer : IDisposable
	{
		DisplayMode DisplayMode { get; set; }
		BackgroundMode BackgroundMode { get; set; }
		ITexture BackgroundImage { get; set; }
		Color4 BackgroundColor { get; set; }
		Color4 TopColor { get; set; }
		Color4 HighColor { get; set; }
		Color4 LowColor { get; set; }
		Color4 BottomColor { get; set; }
		bool ShowMeasurements { get; set; }
		bool SnapPointsVisible { get; set; }
		int SnapPointRadius { get; set; }
		Color4 SnapPointColor { get; set; }
		Color4 SnapPointHiliteColor { get; set; }
		double SnapPointTransparency { get; set; }
		void GotWindow(IntPtr handle);
		void LostWindow();
		void Resize(int width, int height);
		void Render(ISceneGraph world, ICameraNode camera);
		Bitmap RenderToImage(ISceneGraph world, ICameraNode camera, int width, int height);
		Vector2 WCtoDC(Vector3 point);
		Ray GetRay(double x, double y, ICameraNode camera);
		void PanBy(double dx, double dy, ISceneGraph world, ICameraNode camera);
		void ZoomFactor(double factor, ISceneGraph world, ICameraNode camera);
		void ZoomRect(BBox2 box, ISceneGraph world, ICameraNode camera);
		void ShowAll(ISceneGraph world, ICameraNode camera);
		bool PickObject(double x, double y, ISceneGraph world, ICameraNode camera, ref ISceneNode node, Vector3 hit, SnapFlags flags, int radius);
		bool PickObject(Vector2 point, Ray ray, ISceneNode ignore, ISceneGraph world, ICameraNode camera, ref ISceneNode node, Vector3 hit, SnapFlags flags, int radius);
		bool SnapCursor(double x, double y, ISceneGraph world, ICameraNode camera, ISceneNode ignore, SnapFlags flags, double radius, out SnapResult result);
		bool SnapCursor(double x, double y, ISceneGraph world, ICameraNode camera, ISceneNodeList ignore, SnapFlags flags, double radius, out SnapResult result);
		bool SnapToSnapPoints(ISceneNode source, ISceneNodeList ignore, int radius, Vector3 direction, ISceneGraph world, ICameraNode camera);
	}

	/// <summary>A renderer that makes images, the raytracer.</summary>
	public interface IRendererImage : IRenderer
	{
		Bitmap Target { get; }
		event ProgressEventFunc ProgressAbort;
		void AbortRendering();
		void CopyBackgroundSettingsFrom(IRenderer renderer);
		void Render(ISceneGraph world, ICameraNode camera, int x1, int y1, int x2, int y2, Bitmap background);
		AntialiasMode AAMode { get; set; }
		bool AmbientOcclusion { get; set; }
		double AmbientOcclusionIntensity { get; set; }
		int AmbientOcclusionSamples { get; set; }
		bool AmbientOcclusionShadowing { get; set; }
		double AmbientOcclusionDistance { get; set; }
		bool EnvironmentLighting { get; set; }
		double EnvironmentLightingIntensity { get; set; }
		int EnvironmentLightingSamples { get; set; }
		bool EnvironmentLightingShadows { get; set; }
		ThreadPriority Priority { get; set; }
		bool Panorama { get; set; }
		bool SmoothShadows { get; set; }
		int ShadowSampleCount { get; set; }
	}
}
