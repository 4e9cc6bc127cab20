// Stand-in for the DOTween tween library: tweens run over the player's frames, moving a value from
// where it is when the tween starts to its end value, then calling OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
	/// <summary>
	/// Tweens here advance only when the internal DOTween.Step is called with a frame's time, and
	/// they move linearly from the value read on their first step. DOTween, by contrast, updates
	/// its tweens itself every frame and eases with OutQuad by default.
	/// </summary>
	public delegate void DOSetter<T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public delegate void TweenCallback();

	/// <summary>
	/// Only Yoyo exists here, whereas DOTween also has Restart and Incremental.
	/// </summary>
	public enum LoopType { Yoyo }

	public abstract class Tween
	{
		internal TweenCallback onComplete;
		internal int loops = 1;
		internal bool killed;

		/// <summary>
		/// Advances by deltaTime; true once finished.
		/// </summary>
		internal abstract bool Step(float deltaTime);

		internal void Complete()
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	public class Tweener : Tween
	{
		private readonly Func<float> getter;
		private readonly DOSetter<float> setter;
		private float from;
		private float to;
		private readonly float duration;
		private float elapsed;
		private bool begun;

		internal Tweener(Func<float> getter, DOSetter<float> setter, float to, float duration)
		{
			this.getter = getter;
			this.setter = setter;
			this.to = to;
			this.duration = duration;
		}

		internal override bool Step(float deltaTime)
		{
			if (!begun)
			{
				begun = true;
				from = getter();
			}
			elapsed += deltaTime;
			float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
			setter(from + (to - from) * t);
			if (t < 1f)
			{
				return false;
			}
			if (loops == -1 || --loops > 0)
			{
				// Yoyo: the next loop goes back the other way.
				elapsed = 0f;
				float end = from;
				from = to;
				to = end;
				return false;
			}
			return true;
		}
	}

	public class Sequence : Tween
	{
		internal readonly Queue<object> steps = new Queue<object>();

		internal override bool Step(float deltaTime)
		{
			while (steps.Count > 0)
			{
				Tween tween = steps.Peek() as Tween;
				if (tween != null && !tween.killed && !tween.Step(deltaTime))
				{
					return false;
				}
				object step = steps.Dequeue();
				if (tween == null)
				{
					((TweenCallback)step)();
				}
				else if (!tween.killed)
				{
					tween.Complete();
					deltaTime = 0f;
				}
			}
			return true;
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> running = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Add(new Tweener(() => startValue, setter, endValue, duration));
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			running.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween) { running.Remove(tween); }

		internal static void KillAll() { running.Clear(); }

		/// <summary>
		/// Runs every live tween for one frame.
		/// </summary>
		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in running.ToList())
			{
				if (tween.killed || tween.Step(deltaTime))
				{
					running.Remove(tween);
					if (!tween.killed)
					{
						tween.Complete();
					}
				}
			}
		}
	}

	public static class TweenExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTween.Remove(t);
			s.steps.Enqueue(t);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.steps.Enqueue(callback);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed)
			{
				return;
			}
			t.killed = true;
			DOTween.Remove(t);
			if (complete)
			{
				t.Step(float.MaxValue);
				t.Complete();
			}
		}
	}

	/// <summary>
	/// The shortcuts on the engine's types that the scripts use.
	/// </summary>
	public static class ShortcutExtensions
	{
		private static Tweener Tween(Func<float> getter, DOSetter<float> setter, float to, float duration)
		{
			return DOTween.Add(new Tweener(getter, setter, to, duration));
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Tween(() => target.alpha, v => target.alpha = v, endValue, duration);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Tween(() => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return Tween(() => target.volume, v => target.volume = v, endValue, duration);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return Tween(() => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Tween(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Tween(() => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
		{
			return Tween(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
		}
	}
}
