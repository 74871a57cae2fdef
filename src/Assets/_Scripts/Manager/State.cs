/*
 * A state is two subjects, signalled on entering it and on leaving it.
 */
using System.Reactive;
using System.Reactive.Subjects;

namespace HyperCasual
{
	public class State
	{
		public Subject<Unit> OnStart { get; } = new();

		public Subject<Unit> OnEnd { get; } = new();
	}
}
