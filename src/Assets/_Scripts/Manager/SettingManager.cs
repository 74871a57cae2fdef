/*
 * Holds one setting, whether snowballs bounce, on by default.
 */
using HyperCasual;

public class SettingManager : SingletonMonoBehaviour<SettingManager>
{
	public bool EnableSnowballBounce = true;
}
