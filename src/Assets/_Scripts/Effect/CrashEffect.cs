/*
 * Once Play has run, Update counts the effect down by the frame time. At zero it returns the
 * effect to its pool, stops counting and calls the finish callback.
 */
using System;
using UnityEngine;

public class CrashEffect : MonoBehaviour
{
	private float remaining;

	private ObjectPool<CrashEffect> pool;

	private Action onFinished;

	public void Play(float duration, ObjectPool<CrashEffect> pool, Action onFinished)
	{
		remaining = duration;
		this.pool = pool;
		this.onFinished = onFinished;
	}

	private void Update()
	{
		if (pool == null)
		{
			return;
		}
		remaining -= Time.deltaTime;
		if (remaining > 0f)
		{
			return;
		}
		pool.Return(this);
		pool = null;
		onFinished?.Invoke();
	}
}
