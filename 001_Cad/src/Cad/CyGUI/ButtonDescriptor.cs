using System;

namespace Cad.CyGUI
{
	/// <summary>
	/// Describes a button that a tool adds for a while; its Guid tells it apart.
	/// </summary>
	public class ButtonDescriptor
	{
		public ButtonDescriptor(Guid buttonGuid)
		{
			ButtonGuid = buttonGuid;
		}

		public Guid ButtonGuid { get; }
	}
}
