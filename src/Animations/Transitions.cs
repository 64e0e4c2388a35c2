using System.Collections.Generic;

namespace Animations
{
	/// <summary>
	/// Maps a tween's progress ratio (0..1) to the share of the way from start to end value.
	/// </summary>
	public delegate float TransitionFunction(float ratio);

	/// <summary>
	/// The named transitions a Tween can be given; an unknown name gives null.
	/// </summary>
	public static class Transitions
	{
		private static readonly Dictionary<string, TransitionFunction> _transitions = new Dictionary<string, TransitionFunction>
		{
			{ "linear", ratio => ratio }
		};

		public static TransitionFunction GetTransition(string name)
		{
			TransitionFunction transition;
			return name != null && _transitions.TryGetValue(name, out transition) ? transition : null;
		}
	}
}
