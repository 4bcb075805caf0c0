// Stands in for the factory and registry of the 3D scene graph (Cad.CyVisu.Public.SceneManager).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.IO;

namespace Cad.CyVisu.Public
{
	/// <summary>Creates, finds, loads, writes and disposes nodes, materials, textures, scenes and renderers.</summary>
	public static class SceneManager
	{
		static readonly Dictionary<Guid, IMaterial> materials = new Dictionary<Guid, IMaterial>();
		static readonly Dictionary<Guid, ITexture> textures = new Dictionary<Guid, ITexture>();
		static readonly Dictionary<Guid, WeakReference> nodes = new Dictionary<Guid, WeakReference>();

		internal static T Register<T>(T node) where T : ISceneNode
		{
			nodes[node.GUID] = new WeakReference(node);
			return node;
		}

		public static IGroupNode CreateGroupNode() { return Register(new SceneNode()); }
		public static IGeometryNode CreateGeometryNode() { return Register(new GeometryNode { Material = CreateBaseMaterial() }); }
		public static ICameraNode CreateCameraNode() { return Register(new CameraNode()); }
		public static ILightNode CreateAmbientLight() { return Register(new LightNode { AmbientIntensity = 1, Factory = new LightFactory("Ambient") }); }
		public static ILightNode CreateDirectionalLight() { return Register(new LightNode { Factory = new LightFactory("Directional") }); }
		public static ISceneGraph CreateSceneGraph() { return new Scene(); }

		/// <summary>Creates a node by its kind: "BoxNode" is a unit cube about the origin, any other kind a group.</summary>
		public static ISceneNode CreateSceneNode(string kind)
		{
			if (kind != "BoxNode")
				return CreateGroupNode();
			IGeometryNode box = CreateGeometryNode();
			Poly3 bottom = new Poly3(new[] { new Vector3(-0.5, -0.5, -0.5), new Vector3(0.5, -0.5, -0.5), new Vector3(0.5, 0.5, -0.5), new Vector3(-0.5, 0.5, -0.5) }, true);
			Poly3 top = new Poly3(bottom);
			top.Translate(new Vector3(0, 0, 1));
			box.AddPolygon(bottom);
			box.AddPolygon(top);
			for (int i = 0; i < 4; i++)
			{
				Poly3 side = new Poly3();
				side.Points.AddRange(new[] { bottom.Points[i], bottom.Points[(i + 1) % 4], top.Points[(i + 1) % 4], top.Points[i] });
				box.AddPolygon(side);
			}
			return box;
		}

		/// <summary>Any name makes the same plain renderer; "RendererImage" is used for images.</summary>
		public static IRenderer CreateRenderer(string name) { return new Renderer(); }

		/// <summary>A new material, registered so that FindMaterial finds it by its guid.</summary>
		public static IMaterial CreateBaseMaterial()
		{
			IMaterial material = new Material();
			AddMaterial(material);
			return material;
		}

		public static void DisposeSceneNode(ISceneNode node)
		{
			if (node == null || node.LockDispose)
				return;
			nodes.Remove(node.GUID);
			node.Dispose();
		}

		public static void DisposeMaterial(IMaterial material)
		{
			if (material == null || material.LockDispose)
				return;
			if (materials.TryGetValue(material.GUID, out IMaterial m) && m == material)
				materials.Remove(material.GUID);
			material.Dispose();
		}

		public static void DisposeRenderer(IRenderer renderer) { renderer?.Dispose(); }
		public static void DisposeSceneGraph(ISceneGraph graph) { graph?.Dispose(); }

		public static void AddMaterial(IMaterial material) { materials[material.GUID] = material; }
		public static void AddTexture(ITexture texture) { textures[texture.GUID] = texture; }
		public static IMaterial FindMaterial(Guid guid) { return materials.TryGetValue(guid, out IMaterial m) ? m : null; }
		public static ITexture FindTexture(Guid guid) { return textures.TryGetValue(guid, out ITexture t) ? t : null; }
		public static ISceneNode FindSceneNode(Guid guid) { return nodes.TryGetValue(guid, out WeakReference w) ? w.Target as ISceneNode : null; }

		/// <summary>The texture of an image file, shared by all that load the same file.</summary>
		public static ITexture LoadTexture(string fileName, FileTypeCategoryType category = FileTypeCategoryType.Image)
		{
			foreach (ITexture t in textures.Values)
				if (string.Equals(t.FileName, fileName, StringComparison.OrdinalIgnoreCase))
					return t;
			if (!File.Exists(fileName))
				return null;
			ITexture texture = new Texture { FileName = fileName, Name = Path.GetFileNameWithoutExtension(fileName) };
			AddTexture(texture);
			return texture;
		}

		public static IMaterial LoadMaterial(string fileName)
		{
			IMaterial m = (IMaterial)Read(fileName);
			if (m != null)
				AddMaterial(m);
			return m;
		}

		public static bool WriteMaterial(IMaterial material, string fileName) { return Write(material, fileName); }

		public static ISceneNode LoadSceneNode(string fileName) { return Read(fileName) is ISceneNode n ? Register(n) : null; }
		public static bool WriteSceneNode(ISceneNode node, string fileName) { return Write(node, fileName); }

		internal static object Read(string fileName)
		{
			if (!File.Exists(fileName))
				return null;
			using (FileStream s = File.OpenRead(fileName))
				return Read(s);
		}

		internal static object Read(Stream s) { return new BinaryFormatter().Deserialize(s); }

		static bool Write(object o, string fileName)
		{
			using (FileStream s = File.Create(fileName))
				new BinaryFormatter().Serialize(s, o);
			return true;
		}

		/// <summary>An image of the node seen from the front left above.</summary>
		public static Image CreatePreviewForObject(ISceneNode node, int width, int height)
		{
			ISceneGraph scene = CreateSceneGraph();
			scene.AddObject(node);
			ICameraNode camera = CreateCameraNode();
			IRenderer renderer = CreateRenderer("RendererImage");
			renderer.Resize(width, height);
			renderer.ShowAll(scene, camera);
			Image image = renderer.RenderToImage(scene, camera, width, height);
			renderer.Dispose();
			return image;
		}
	}
}
