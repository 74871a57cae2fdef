/*
 * A skin counts as unlocked when PlayerPrefs holds 1 under "Skin." plus its name.
 */
using UnityEngine;

namespace HyperCasual
{
	public class Skin
	{
		public string Name;

		public bool IsUnlocked
		{
			get { return PlayerPrefs.GetInt("Skin." + Name) == 1; }
			set { PlayerPrefs.SetInt("Skin." + Name, value ? 1 : 0); }
		}
	}
}
