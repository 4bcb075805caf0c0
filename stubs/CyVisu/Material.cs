// Stands in for the materials, textures and the scene root of the 3D scene graph (Cad.CyVisu).
using System;
using System.Collections.Generic;
using System.Drawing;
using Cad.CyMath;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;

namespace Cad.CyVisu
{
	/// <summary>A texture read from an image file.</summary>
	[Serializable]
	internal class Texture : ITexture
	{
		[NonSerialized] Image image;

		public Guid GUID { get; set; } = Guid.NewGuid();
		public string Name { get; set; }
		public string FileName { get; set; }

		/// <summary>The image, read from the file on first use; null when the file can't be read.</summary>
		public Image Image
		{
			get
			{
				if (image == null && System.IO.File.Exists(FileName))
					using (Image i = Image.FromFile(FileName))
						image = new Bitmap(i);
				return image;
			}
		}

		public int Width => Image?.Width ?? 0;
		public int Height => Image?.Height ?? 0;
		public void Dispose() { image?.Dispose(); image = null; }
	}

	/// <summary>A material: colours, transparency and textures.</summary>
	[Serializable]
	internal class Material : IMaterial
	{
		public Guid GUID { get; set; } = Guid.NewGuid();
		public Guid NameGUID { get; } = Guid.NewGuid();
		public string Name { get; set; }
		public bool LockDispose { get; set; }
		public Color4 BaseColor { get; set; } = new Color4(0.7, 0.7, 0.7);
		public Color4 EmissiveColor { get; set; } = new Color4(0, 0, 0);
		public double Transparency { get; set; }
		public bool TwoSided { get; set; }
		public ITexture BaseTexture { get; set; }
		public ITexture NormalMap { get; set; }
		public bool HasTexture => BaseTexture != null;
		public bool HasNormalMap => NormalMap != null;
		public Color4 SpecularColor { get; set; } = new Color4(1, 1, 1);
		public double DiffuseIntensity { get; set; } = 1;
		public double SpecularIntensity { get; set; }
		public double EmissiveIntensity { get; set; }
		public double Shininess { get; set; }
		public double Refraction { get; set; } = 1;
		public double TextureMix { get; set; } = 1;
		public bool TextureModulation { get; set; } = true;
		public double NormalMapGain { get; set; } = 1;
		public bool ReflectionMap { get; set; }
		public bool IsReflective { get; set; }

		public void CopyTo(IMaterial m, bool withGuid) { m.CopyFrom(this, withGuid); }

		/// <summary>Takes all values, the guid too if asked.</summary>
		public void CopyFrom(IMaterial m, bool withGuid)
		{
			if (withGuid)
				GUID = m.GUID;
			SpecularColor = new Color4(m.SpecularColor.r, m.SpecularColor.g, m.SpecularColor.b, m.SpecularColor.a);
			DiffuseIntensity = m.DiffuseIntensity;
			SpecularIntensity = m.SpecularIntensity;
			EmissiveIntensity = m.EmissiveIntensity;
			Shininess = m.Shininess;
			Refraction = m.Refraction;
			TextureMix = m.TextureMix;
			TextureModulation = m.TextureModulation;
			NormalMapGain = m.NormalMapGain;
			ReflectionMap = m.ReflectionMap;
			IsReflective = m.IsReflective;
			Name = m.Name;
			BaseColor = new Color4(m.BaseColor.r, m.BaseColor.g, m.BaseColor.b, m.BaseColor.a);
			EmissiveColor = new Color4(m.EmissiveColor.r, m.EmissiveColor.g, m.EmissiveColor.b, m.EmissiveColor.a);
			Transparency = m.Transparency;
			TwoSided = m.TwoSided;
			BaseTexture = m.BaseTexture;
			NormalMap = m.NormalMap;
		}

		/// <summary>A copy, with this guid or a new one.</summary>
		public IMaterial Clone(bool sameGuid)
		{
			Material c = new Material();
			c.CopyFrom(this, sameGuid);
			return c;
		}

		object ICloneable.Clone() { return Clone(false); }

		public void Dispose() { }

		/// <summary>Whether two materials look alike: same colours, transparency, sides and textures.</summary>
		internal static bool SameValues(IMaterial a, IMaterial b)
		{
			Func<Color4, Color4, bool> eq = (x, y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
			return eq(a.BaseColor, b.BaseColor) && eq(a.EmissiveColor, b.EmissiveColor) && a.Transparency == b.Transparency && a.TwoSided == b.TwoSided && a.BaseTexture == b.BaseTexture && a.NormalMap == b.NormalMap;
		}
	}

	/// <summary>The root of a scene: the objects it shows.</summary>
	internal class Scene : ISceneGraph
	{
		public ISceneNodeList Objects { get; } = new SceneNodeList();
		public bool Empty => Objects.Count == 0;

		public IBounds WorldBounds
		{
			get
			{
				BoundingBox b = new BoundingBox();
				foreach (ISceneNode n in Objects)
					if (!n.IsInternal)
						b.Add(n.WorldBounds);
				return b;
			}
		}

		/// <summary>The display lists of all geometry below the objects.</summary>
		public IEnumerable<IDisplayList> DrawableObjects
		{
			get
			{
				foreach (ISceneNode o in Objects)
					if (o is SceneNode s)
						foreach (SceneNode n in s.Descendants())
							if (n.DisplayList != null)
								yield return n.DisplayList;
			}
		}

		public void AddObject(ISceneNode node) { Objects.Add(node); }

		/// <summary>A scene of the same objects.</summary>
		public ISceneGraph Clone()
		{
			Scene s = new Scene();
			foreach (ISceneNode n in Objects)
				s.AddObject(n);
			return s;
		}

		/// <summary>The nearest face of the objects (but the excluded) that the ray hits.</summary>
		public bool GetRayIntersection(Ray ray, ISceneNodeList excluded, ref ISceneNode node, Vector3 point, Vector3 normal, Vector2 texture, out int face)
		{
			face = -1;
			bool hit = false;
			foreach (ISceneNode o in Objects)
				if (excluded == null || !excluded.Contains(o))
					if (o.GetRayIntersection(ray, ref node, point, normal, texture, out int f))
					{
						hit = true;
						face = f;
					}
			return hit;
		}
		public void RemoveObject(ISceneNode node) { Objects.Remove(node); }
		public void Dispose() { Objects.Clear(); }
	}
}
