// Stands in for the lists of the 3D scene graph (Cad.CyVisu.Collections).
using System.Collections.Generic;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.Collections
{
	/// <summary>A list of scene nodes.</summary>
	public interface ISceneNodeList : IList<ISceneNode> { }

	/// <summary>A list of scene nodes.</summary>
	public class SceneNodeList : List<ISceneNode>, ISceneNodeList { }

	/// <summary>A list of materials.</summary>
	public interface IMaterialList : IList<IMaterial> { }

	/// <summary>A list of materials.</summary>
	public class MaterialList : List<IMaterial>, IMaterialList { }

	/// <summary>A list of textures.</summary>
	public interface ITextureList : IList<ITexture> { }

	/// <summary>A list of textures.</summary>
	public class TextureList : List<ITexture>, ITextureList { }
}
