/*
 * Declares an internal attribute class with no members and no usage restrictions.
 */
using System;

namespace NineRays.Decompiler
{
	class NotDecompile : Attribute
	{
	}
}
