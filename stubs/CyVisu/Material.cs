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

		/// <summary>Takes all values but the guid.</summary>
		public void CopyFrom(IMaterial m)
		{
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
			if (sameGuid)
				c.GUID = GUID;
			c.CopyFrom(this);
			return c;
		}

		public void Dispose() { }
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
		public void RemoveObject(ISceneNode node) { Objects.Remove(node); }
		public void Dispose() { Objects.Clear(); }
	}
}
