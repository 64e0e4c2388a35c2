// Stand-in for DOTween (DG.Tweening), the tween engine: only the members the game calls. Tweens play by themselves:
// a hidden object's Update advances every live tween by the frame's Time.deltaTime, as DOTween's own component does.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		OutQuad,
		OutBack,
		Flash
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenComponent _component;

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var tween = new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (from, to, t) => from + (to - from) * t, value => value);
			Add(tween);
			return tween;
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			var count = 0;
			foreach (var tween in _tweens.ToArray())
			{
				if (targetOrId != null && (targetOrId.Equals(tween.id) || targetOrId.Equals(tween.target)))
				{
					tween.Kill(complete);
					count++;
				}
			}
			return count;
		}

		public static int KillAll(bool complete = false)
		{
			var tweens = _tweens.ToArray();
			foreach (var tween in tweens)
			{
				tween.Kill(complete);
			}
			return tweens.Length;
		}

		internal static void Remove(Tween tween)
		{
			_tweens.Remove(tween);
		}

		internal static void Update(float deltaTime)
		{
			foreach (var tween in _tweens.ToArray())
			{
				tween.Update(deltaTime);
			}
		}

		// A component that was destroyed (the scene was cleared) takes its tweens with it.
		internal static void Clear(DOTweenComponent component)
		{
			if (_component == component)
			{
				_tweens.Clear();
				_component = null;
			}
		}

		private static void Add(Tween tween)
		{
			if (_component == null)
			{
				var go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				_component = go.AddComponent<DOTweenComponent>();
			}
			_tweens.Add(tween);
		}
	}

	internal class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Update(Time.deltaTime);
		}

		private void OnDestroy()
		{
			DOTween.Clear(this);
		}
	}

	public abstract class Tween
	{
		public object id;
		public object target;

		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal TweenCallback onComplete;
		internal TweenCallback onUpdate;

		private bool _started;
		private bool _killed;
		private float _elapsed;

		internal void Update(float deltaTime)
		{
			var unityTarget = target as Object;
			if (_killed || !ReferenceEquals(unityTarget, null) && unityTarget == null)
			{
				Kill(false);
				return;
			}

			if (delay > 0)
			{
				delay -= deltaTime;
				if (delay > 0)
				{
					return;
				}
				deltaTime = -delay;
				delay = 0;
			}

			if (!_started)
			{
				_started = true;
				Startup();
			}

			_elapsed += deltaTime;
			var completed = loops >= 0 && (duration <= 0 || _elapsed >= duration * loops);
			if (completed)
			{
				Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
			}
			else
			{
				var loop = (int)(_elapsed / duration);
				var position = (_elapsed - loop * duration) / duration;
				var backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
				Apply(Evaluate(ease, backwards ? 1 - position : position));
			}

			if (onUpdate != null)
			{
				onUpdate();
			}

			if (completed && !_killed)
			{
				Complete();
			}
		}

		internal void Kill(bool complete)
		{
			if (_killed)
			{
				return;
			}

			if (complete)
			{
				if (!_started)
				{
					Startup();
				}
				Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
				Complete();
				return;
			}

			_killed = true;
			DOTween.Remove(this);
		}

		protected abstract void Startup();

		protected abstract void Apply(float position);

		private void Complete()
		{
			_killed = true;
			DOTween.Remove(this);
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.OutBack:
					const float overshoot = 1.70158f;
					t -= 1;
					return t * t * ((overshoot + 1) * t + overshoot) + 1;
				case Ease.Flash:
					// Goes to the end, back to the start and to the end again, ending at the end.
					var steps = t * 3;
					var step = (int)steps;
					var part = steps - step;
					return step % 2 == 0 ? part : 1 - part;
				default:
					return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			t.Kill(complete);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			var tween = DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
			tween.target = target;
			return tween;
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T value);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		private readonly DOGetter<T1> _getter;
		private readonly DOSetter<T1> _setter;
		private readonly T2 _endValue;
		private readonly System.Func<T2, T2, float, T1> _evaluate;
		private readonly System.Func<T1, T2> _capture;
		private T2 _startValue;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, System.Func<T2, T2, float, T1> evaluate, System.Func<T1, T2> capture)
		{
			_getter = getter;
			_setter = setter;
			_endValue = endValue;
			_evaluate = evaluate;
			_capture = capture;
			this.duration = duration;
		}

		// The start value is read when the tween starts playing, after its delay.
		protected override void Startup()
		{
			_startValue = _capture(_getter());
		}

		protected override void Apply(float position)
		{
			_setter(_evaluate(_startValue, _endValue, position));
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}
}
