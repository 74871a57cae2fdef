/*
 * Names a group and makes one Skin per given name, in order; with no names the list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace HyperCasual
{
	public class SkinGroup
	{
		public string Name;

		public List<Skin> Skins;

		public SkinGroup(string name, params string[] skinNames)
		{
			Name = name;
			Skins = skinNames.Select(skinName => new Skin { Name = skinName }).ToList();
		}
	}
}
