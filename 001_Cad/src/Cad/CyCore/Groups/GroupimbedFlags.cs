/*
 * Combinable bit flags on group embedding of meshes and textures; no zero-named member.
 */
using System;

namespace Cad.CyCore.Groups
{
	[Flags()]
	public enum GroupImbedFlags
	{
		MeshsNotFound = 1,
		Meshs = 2,
		Textures = 4,
		TexturesNotFound = 16
	}
}
