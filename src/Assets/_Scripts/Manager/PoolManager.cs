/*
 * Builds the snowball and crash effect pools in Awake from serialized templates, so both templates
 * must be set before the object first becomes active.
 */
using HyperCasual;
using UnityEngine;

public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
	[SerializeField] private SnowBall snowballTemplate;

	[SerializeField] private CrashEffect crashEffectTemplate;

	public ObjectPool<SnowBall> snowballPool;

	public ObjectPool<CrashEffect> crashEffectPool;

	private void Awake()
	{
		snowballPool = new ObjectPool<SnowBall>(snowballTemplate);
		crashEffectPool = new ObjectPool<CrashEffect>(crashEffectTemplate);
	}
}
