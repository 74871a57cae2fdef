/*
 * Change ends the previous state, if there is one, and then starts the next; changing to the
 * current state ends it and starts it again. Start enters Init and then Title.
 */
using System.Reactive;
using UnityEngine;

namespace HyperCasual
{
	public class StateManager : MonoBehaviour
	{
		public static readonly State Init = new(), Title = new(), Success = new();

		private static State current;

		public static void Change(State next)
		{
			var previous = current;
			current = next;
			previous?.OnEnd.OnNext(Unit.Default);
			next.OnStart.OnNext(Unit.Default);
		}

		private void Start()
		{
			Change(Init);
			Change(Title);
		}
	}
}
