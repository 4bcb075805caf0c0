/*
 * Whether a guide line is infinite or limited to a range.
 */
using System;

namespace Cad.CyCore.Guides
{
	public enum GuideLineExtensionType
	{
		Infinite,
		Range
	}
}
