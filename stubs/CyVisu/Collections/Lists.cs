// Stands in for the lists of the 3D scene graph (Cad.CyVisu.Collections).
using System.Collections.Generic;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.Collections
{
	/// <summary>A list of scene nodes.</summary>
	public interface ISceneNodeList : IList<ISceneNode> { }

	/// <summary>A list of scene nodes.</summary>
	public class SceneNodeList : List<ISceneNode>, ISceneNodeList
	{
		public SceneNodeList() { }
		public SceneNodeList(IEnumerable<ISceneNode> nodes) : base(nodes) { }
	}

	/// <summary>A list of materials.</summary>
	public interface IMaterialList : IList<IMaterial> { }

	/// <summary>A list of materials.</summary>
	public class MaterialList : List<IMaterial>, IMaterialList
	{
		/// <summary>A list of the same materials.</summary>
		public MaterialList Copy()
		{
			MaterialList l = new MaterialList();
			l.AddRange(this);
			return l;
		}

		/// <summary>Disposes the materials (through the scene manager) and empties the list.</summary>
		public void ClearAndDispose()
		{
			ForEach(SceneManager.DisposeMaterial);
			Clear();
		}

		/// <summary>A list of the materials that can't be changed.</summary>
		public static IMaterialList ReadOnly(IMaterialList list) { return new ReadOnlyMaterialList(list); }

		class ReadOnlyMaterialList : System.Collections.ObjectModel.ReadOnlyCollection<IMaterial>, IMaterialList
		{
			public ReadOnlyMaterialList(IList<IMaterial> list) : base(list) { }
		}
	}

	/// <summary>A list of textures.</summary>
	public interface ITextureList : IList<ITexture> { }

	/// <summary>A list of textures.</summary>
	public class TextureList : List<ITexture>, ITextureList { }
}
