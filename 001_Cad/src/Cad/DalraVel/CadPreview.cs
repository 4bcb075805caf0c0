using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;

namespace Cad.Preview
{
	/// <summary>
	/// The object a material is shown on in the preview; the order is that of the material page's list.
	/// </summary>
	public enum PreviewObjectType
	{
		None,
		Sphere,
		Cube,
		Plane
	}

	/// <summary>
	/// A preview node that shows a material on an object of a chosen type.
	/// </summary>
	public interface IMaterialPreviewNode : ISceneNode
	{
		PreviewObjectType ObjectType { get; set; }
	}

	/// <summary>
	/// Handles the moving of a node in the preview.
	/// </summary>
	public delegate void ObjectPickedEventHandler(object sender, IObjectPickedEventArgs args);

	/// <summary>
	/// Dialog data that shows itself in a CadPreview.
	/// </summary>
	public interface ICyDialogPreviewProvider
	{
		CadPreview Preview3D { get; set; }
		object PreviewObject { get; }
		void CreatePreviewObject();
		void UpdatePreviewObject(CyDialogChangeEventArgs eventArgs);
	}

	/// <summary>
	/// A small 3D view of its own scene: a camera, internal lights and the objects added to it.
	/// Dragging a node marked Moveable moves it in the view plane.
	/// </summary>
	public class CadPreview : UserControl
	{
		private class PickedArgs : IObjectPickedEventArgs
		{
			public PickedArgs(ISceneNode subNode, Vector3 position)
			{
				SubNode = subNode;
				Position = position;
				for (Node = subNode; Node.Parent != null; Node = Node.Parent)
				{
				}
			}

			public ISceneNode Node { get; }
			public ISceneNode SubNode { get; }
			public Vector3 Position { get; }
		}

		private readonly ISceneGraph _scene = SceneManager.CreateSceneGraph();
		private readonly IRenderer _renderer = SceneManager.CreateRenderer("RendererGL");
		private readonly ICameraNode _camera = SceneManager.CreateCameraNode();
		private readonly ILightNode[] _lights = { SceneManager.CreateAmbientLight(), SceneManager.CreateDirectionalLight(), SceneManager.CreateDirectionalLight() };
		private string _backpicURL = "";
		private bool _objectsLightsOn = true;
		private ISceneNode _moving;
		private Plane _movePlane;
		private Vector3 _movePoint;
		private Point _lastMouse;

		public CadPreview()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
			_lights[1].Direction = new Vector3(-1, 1, -1);
			_lights[2].Direction = new Vector3(1, -1, -0.5);
			_camera.IsInternal = true;
			_scene.AddObject(_camera);
			foreach (ILightNode light in _lights)
			{
				light.IsInternal = true;
				_scene.AddObject(light);
			}
		}

		public event ObjectPickedEventHandler ObjectBeginMove;
		public event ObjectPickedEventHandler ObjectMoved;
		public event ObjectPickedEventHandler ObjectEndMove;

		/// <summary>The preview's scene.</summary>
		public ISceneGraph Scene => _scene;

		/// <summary>Loads an object file into the scene; null if it can't be read.</summary>
		public ISceneNode AddObject(string fileName)
		{
			return Add(SceneManager.LoadSceneNode(fileName));
		}

		/// <summary>Creates a node of the named kind (solid, light, ...) in the scene.</summary>
		public ISceneNode AddSolid(string kind)
		{
			return Add(SceneManager.CreateSceneNode(kind));
		}

		/// <summary>Removes and disposes every node but the camera and the internal lights.</summary>
		public void ClearScene()
		{
			foreach (ISceneNode node in _scene.Objects.Where(n => !n.IsInternal).ToList())
			{
				_scene.RemoveObject(node);
				SceneManager.DisposeSceneNode(node);
			}
			Invalidate();
		}

		/// <summary>Turns the camera so that the whole scene is seen.</summary>
		public void ShowAll()
		{
			_renderer.ShowAll(_scene, _camera);
			Invalidate();
		}

		/// <summary>Whether the preview's own lights shine.</summary>
		public bool InternalLightsOn
		{
			get { return _lights[0].Enabled; }
			set
			{
				foreach (ILightNode light in _lights)
					light.Enabled = value;
				Invalidate();
			}
		}

		/// <summary>Whether the lights of the objects in the scene shine.</summary>
		public bool ObjectsLightsOn
		{
			get { return _objectsLightsOn; }
			set
			{
				_objectsLightsOn = value;
				SceneNodeList lights = new SceneNodeList();
				foreach (ISceneNode node in _scene.Objects.Where(n => !n.IsInternal))
					node.ExtractLights(lights);
				foreach (ILightNode light in lights.OfType<ILightNode>())
					light.Enabled = value;
				Invalidate();
			}
		}

		public DisplayMode DisplayMode { get { return _renderer.DisplayMode; } set { _renderer.DisplayMode = value; Invalidate(); } }
		public BackgroundMode BackgroundMode { get { return _renderer.BackgroundMode; } set { _renderer.BackgroundMode = value; Invalidate(); } }
		public Color BackgroundColor { get { return ToColor(_renderer.BackgroundColor); } set { _renderer.BackgroundColor = new Color4(value); Invalidate(); } }
		public Color BackgroundTopColor { get { return ToColor(_renderer.TopColor); } set { _renderer.TopColor = new Color4(value); Invalidate(); } }
		public Color BackgroundHighColor { get { return ToColor(_renderer.HighColor); } set { _renderer.HighColor = new Color4(value); Invalidate(); } }
		public Color BackgroundLowColor { get { return ToColor(_renderer.LowColor); } set { _renderer.LowColor = new Color4(value); Invalidate(); } }
		public Color BackgroundBottomColor { get { return ToColor(_renderer.BottomColor); } set { _renderer.BottomColor = new Color4(value); Invalidate(); } }
		public bool MeasurementsVisible { get { return _renderer.ShowMeasurements; } set { _renderer.ShowMeasurements = value; Invalidate(); } }
		public bool SnapPointsVisible { get { return _renderer.SnapPointsVisible; } set { _renderer.SnapPointsVisible = value; Invalidate(); } }
		public int SnapPointRadius { get { return _renderer.SnapPointRadius; } set { _renderer.SnapPointRadius = value; Invalidate(); } }
		public Color SnapPointColor { get { return ToColor(_renderer.SnapPointColor); } set { _renderer.SnapPointColor = new Color4(value); Invalidate(); } }
		public Color SnapPointHighlightColor { get { return ToColor(_renderer.SnapPointHiliteColor); } set { _renderer.SnapPointHiliteColor = new Color4(value); Invalidate(); } }
		public double SnapPointTransparency { get { return _renderer.SnapPointTransparency; } set { _renderer.SnapPointTransparency = value; Invalidate(); } }
		public bool Ortho { get { return _camera.Ortho; } set { _camera.Ortho = value; Invalidate(); } }

		/// <summary>The background image file; empty for none.</summary>
		public string BackpicURL
		{
			get { return _backpicURL; }
			set
			{
				_backpicURL = value ?? "";
				_renderer.BackgroundImage = _backpicURL.Length == 0 ? null : SceneManager.LoadTexture(_backpicURL);
				Invalidate();
			}
		}

		/// <summary>Pick radius in pixels for moving nodes.</summary>
		public double PickRadius { get; set; } = 7.5;

		/// <summary>False: the mouse does nothing.</summary>
		public bool UIEnabled { get; set; } = true;

		/// <summary>True: the camera is not turned by the mouse.</summary>
		public bool ViewLocked { get; set; }

		/// <summary>True: the camera's angles are kept.</summary>
		public bool PhiPsiLocked { get; set; }

		/// <summary>Zoom in percent.</summary>
		public double Zoom { get; set; } = 100.0;

		// Settings of the original control's editing, snapping, raytracing and file look-up that the
		// preview keeps for its callers.
		public bool AllowCadTransfer { get; set; }
		public ISceneNode CurrentObject { get; set; }
		public bool DrawSnapGhost { get; set; }
		public Color FixedLineColor { get; set; }
		public bool FixedLines { get; set; }
		public string MaterialBasePath { get; set; } = "";
		public string TextureBasePath { get; set; } = "";
		public string ObjectBasePath { get; set; } = "";
		public string ObjectURL { get; set; } = "";
		public double MeasurementFactor { get; set; } = 1.0;
		public string MeasurementLabel { get; set; } = "m";
		public bool MenuEnabled { get; set; }
		public AntialiasMode RayAntialias { get; set; }
		public bool ShowFaceNormals { get; set; }
		public bool ShowVertexNormals { get; set; }
		public bool SnapEditing { get; set; }
		public bool SnapEnabled { get; set; }
		public double SnapRadius { get; set; }
		public SnapFlags SnapsOn { get; set; }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			_renderer.GotWindow(Handle);
			_renderer.Resize(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			_renderer.LostWindow();
			base.OnHandleDestroyed(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (ClientSize.Width > 0 && ClientSize.Height > 0)
				_renderer.Resize(ClientSize.Width, ClientSize.Height);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			_renderer.Render(_scene, _camera);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_lastMouse = e.Location;
			ISceneNode node = null;
			Vector3 hit = new Vector3();
			if (!UIEnabled || e.Button != MouseButtons.Left
				|| !_renderer.PickObject(e.X + 0.5, e.Y + 0.5, _scene, _camera, ref node, hit, SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ, (int)PickRadius))
				return;
			for (; node != null && !node.Moveable; node = node.Parent)
			{
			}
			if (node == null)
				return;
			_moving = node;
			_movePlane = new Plane(_camera.Direction, hit);
			_movePoint = hit;
			ObjectBeginMove?.Invoke(this, new PickedArgs(node, hit));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_moving != null)
			{
				IntersectionResult r = _renderer.GetRay(e.X + 0.5, e.Y + 0.5, _camera).Intersection(_movePlane);
				if (!r.IsIntersecting)
					return;
				_moving.TransformControl.MoveBy(r.Intersection3 - _movePoint);
				_movePoint = r.Intersection3;
				ObjectMoved?.Invoke(this, new PickedArgs(_moving, _movePoint));
				Invalidate();
			}
			else if (UIEnabled && !ViewLocked && !PhiPsiLocked && e.Button == MouseButtons.Left)
			{
				_camera.SetPhiPsi(_camera.Phi + (e.X - _lastMouse.X) * 0.5, _camera.Psi + (e.Y - _lastMouse.Y) * 0.5);
				Invalidate();
			}
			_lastMouse = e.Location;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_moving == null)
				return;
			ObjectEndMove?.Invoke(this, new PickedArgs(_moving, _movePoint));
			_moving = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SceneManager.DisposeSceneGraph(_scene);
				SceneManager.DisposeRenderer(_renderer);
			}
			base.Dispose(disposing);
		}

		private ISceneNode Add(ISceneNode node)
		{
			if (node != null)
			{
				_scene.AddObject(node);
				Invalidate();
			}
			return node;
		}

		private static Color ToColor(Color4 c)
		{
			c.CopyValuesTo(out Color color);
			return color;
		}
	}
}
