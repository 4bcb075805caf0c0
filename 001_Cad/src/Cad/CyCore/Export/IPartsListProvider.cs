/*
 * Contract for objects offering a parts list: its properties, creation, name and object Guid.
 */
using System;
using Cad.CyCore.Collections;

namespace Cad.CyCore.Export
{
	public interface IPartsListProvider
	{
		PartsListProperties PartsListProps
		{
			get;
		}

		void CreatePartsList();

		string Name
		{
			get;
		}

		Guid ObjectGuid
		{
			get;
		}
	}
}
