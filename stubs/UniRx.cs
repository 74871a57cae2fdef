// Stand-in for UniRx: only DelayFrame, counted in the stand-in engine's frames; System.Reactive does the rest.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public static class Observable
	{
		/// <summary>
		/// Only values are passed on here; UniRx's DelayFrame also forwards completion and errors.
		/// </summary>
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) =>
			System.Reactive.Linq.Observable.Create<T>(observer => source.Subscribe(value => MainThreadDispatcher.Run(Time.frameCount + frameCount, () => observer.OnNext(value))));
	}

	internal class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher instance;
		private readonly List<(int frame, Action action)> queue = new();

		internal static void Run(int frame, Action action)
		{
			instance ??= new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
			instance.queue.Add((frame, action));
		}

		private void Update()
		{
			var due = queue.FindAll(item => item.frame <= Time.frameCount);
			queue.RemoveAll(due.Contains);
			due.ForEach(item => item.action());
		}
	}
}
