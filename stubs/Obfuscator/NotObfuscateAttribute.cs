// Stands in for the obfuscator's NineRays.Obfuscator marker attributes.
using System;

namespace NineRays.Obfuscator
{
	/// <summary>
	/// Marks a type or member whose name the obfuscator must keep; it has no behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	public sealed class NotObfuscateAttribute : Attribute
	{
	}
}
