// Stand-in for the DOTween plug-in (Demigiant): a tween engine in game time, advanced once a frame by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	/// <summary>
	/// Unlike DOTween's Ease enum, this one ends at InOutBounce. It has no Flash, InFlash, OutFlash
	/// or InOutFlash eases and none of the internal values, so code that names them will not build
	/// against this stub.
	/// </summary>
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }
	public enum PathType { Linear, CatmullRom }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	[Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public struct Color2
	{
		public Color ca, cb;
		public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
	}

	public abstract class Tween
	{
		public object id;
		public object target;
		public float timeScale = 1f;

		internal float duration, durationParam, delay, delayElapsed, fullPosition;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease easeType = Ease.OutQuad;
		internal float overshootOrAmplitude = 1.70158f;
		internal bool isSpeedBased, isIndependentUpdate, autoKill = true;
		internal bool active = true, isPlaying = true, isComplete, isSequenced, startupDone, startFired, playPending = true, delayComplete = true;
		internal TweenCallback onPlay, onStepComplete, onComplete;
		internal bool suppressCallbacks, inGoto;

		internal Tween() { DOTween.tweens.Add(this); }

		// Captures start values (and, when speed-based, turns the speed into a duration).
		internal virtual void Startup() { }
		// Applies the state at position pos (0..duration) of loop number loop.
		internal abstract void ApplyLoop(int loop, float pos);
		internal virtual void BeginLoop(int loop) { }
		internal virtual void Deactivate() { active = false; isPlaying = false; }

		internal int LoopCount { get { return duration <= 0f || loops == 0 ? 1 : loops < 0 ? -1 : loops; } }

		internal void Fire(TweenCallback cb)
		{
			if (cb == null || suppressCallbacks) return;
			try { cb(); } catch (Exception e) { Debug.LogException(e); }
		}

		internal void EnsureStartup()
		{
			if (startupDone) return;
			startupDone = true;
			Startup();
		}

		// One frame of a root tween.
		internal void Advance(float d)
		{
			if (!delayComplete)
			{
				delayElapsed += d;
				if (delayElapsed < delay) return;
				d = delayElapsed - delay;
				delayComplete = true;
			}
			EnsureStartup();
			if (!startFired) { startFired = true; if (!active) return; }
			if (playPending) { playPending = false; Fire(onPlay); if (!active || !isPlaying) return; }
			Goto(fullPosition + d, true);
		}

		// Moves to the given elapsed time (delay excluded, loops included), firing callbacks on the way when fire is true.
		internal void Goto(float to, bool fire)
		{
			if (!active) return;
			bool wasSuppressed = suppressCallbacks;
			suppressCallbacks = wasSuppressed || !fire;
			inGoto = true;
			try { DoGoto(to); }
			finally { inGoto = false; suppressCallbacks = wasSuppressed; }
		}

		void DoGoto(float to)
		{
			EnsureStartup();
			if (isSequenced && !startFired) { startFired = true; Fire(onPlay); }
			int n = LoopCount;
			bool infinite = n < 0;
			if (to < 0f) to = 0f;
			bool complete = !infinite && to >= duration * n;
			if (complete) to = duration * n;
			int loop = complete ? n : duration > 0f ? (int)(to / duration) : 0;
			float pos = complete ? duration : to - loop * duration;
			bool forward = to >= fullPosition;
			bool wasComplete = isComplete;
			int prevLoops = completedLoops;
			fullPosition = to;
			if (forward)
			{
				if (loop - prevLoops > 2) prevLoops = loop - 2;
				for (int k = prevLoops; k < loop; k++)
				{
					ApplyLoop(k, duration);
					if (!active) return;
					completedLoops = k + 1;
					Fire(onStepComplete);
					if (!active) return;
					if (k + 1 < loop || !complete) BeginLoop(k + 1);
				}
				completedLoops = loop;
				if (!complete) ApplyLoop(loop, pos);
			}
			else
			{
				completedLoops = loop;
				ApplyLoop(complete ? n - 1 : loop, pos);
			}
			if (!active) return;
			isComplete = complete;
			if (complete && !isSequenced) isPlaying = false;
			if (complete && !wasComplete && forward)
			{
				Fire(onComplete);
				if (!isSequenced && autoKill && isComplete && active) Kill();
			}
		}

		internal float EaseTime(float pos)
		{
			if (duration <= 0f) return 1f;
			return EaseManager.Evaluate(easeType, pos, duration, overshootOrAmplitude);
		}

		internal void KillSilently()
		{
			if (!active) return;
			Deactivate();
		}

		public void Kill(bool complete = false)
		{
			if (!active || isSequenced) return;
			if (complete && !inGoto) Complete();
			if (!active) return;
			Deactivate();
		}

		public void Complete(bool withCallbacks = false)
		{
			if (!active || isSequenced || inGoto || LoopCount < 0) return;
			delayComplete = true;
			EnsureStartup();
			if (!startFired) { startFired = true; if (!active) return; }
			var seq = this as Sequence;
			if (seq != null) seq.suppressInternal = !withCallbacks;
			try { Goto(duration * LoopCount, true); }
			finally { if (seq != null) seq.suppressInternal = false; }
		}

		public void Play()
		{
			if (!active || isSequenced || isPlaying) return;
			isPlaying = true;
			playPending = true;
		}

		public void Pause()
		{
			if (!active || isSequenced) return;
			isPlaying = false;
		}

		public void Rewind(bool includeDelay = true)
		{
			if (!active || isSequenced) return;
			isPlaying = false;
			if (startupDone && (fullPosition > 0f || isComplete))
			{
				bool wasInGoto = inGoto;
				inGoto = true;
				try { isComplete = false; completedLoops = 0; fullPosition = 0f; ApplyLoop(0, 0f); }
				finally { inGoto = wasInGoto; }
				var seq = this as Sequence;
				if (seq != null) seq.lastTau = -1f;
			}
			isComplete = false;
			completedLoops = 0;
			fullPosition = 0f;
			if (includeDelay) { delayElapsed = 0f; delayComplete = delay <= 0f; }
			playPending = true;
		}

		public bool IsPlaying() { return active && isPlaying; }

		public YieldInstruction WaitForCompletion() { return new WaitForCompletionInstruction(this); }

		internal static bool IsDestroyed(object target)
		{
			var o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		sealed class WaitForCompletionInstruction : YieldInstruction, IEnumerator
		{
			readonly Tween t;
			public WaitForCompletionInstruction(Tween t) { this.t = t; }
			public object Current { get { return null; } }
			public bool MoveNext() { return t.active && !t.isComplete; }
			public void Reset() { }
		}
	}

	public abstract class Tweener : Tween
	{
		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
		internal abstract void MakeFrom();
	}

	// A tweener of one value read and written through a getter and a setter; lerp receives the (eased) progress,
	// which may leave 0..1 with overshooting eases and grows by one per loop with LoopType.Incremental.
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		internal Func<T, T, float> distance;
		internal Func<T, T, T> fixEnd;
		T start, end, endParam;
		bool startSet;

		internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.lerp = lerp;
			endParam = end = endValue;
			this.duration = durationParam = duration;
		}

		internal ValueTweener<T> WithStart(T value) { start = value; startSet = true; return this; }

		internal override void Startup()
		{
			if (!startSet) start = getter();
			end = fixEnd != null ? fixEnd(start, endParam) : endParam;
			if (isSpeedBased && !isSequenced)
			{
				float dist = distance != null ? distance(start, end) : 0f;
				duration = durationParam > 0f ? dist / durationParam : 0f;
			}
		}

		internal override void ApplyLoop(int loop, float pos)
		{
			if (IsDestroyed(target)) return;
			float p = loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;
			float k = loopType == LoopType.Incremental ? loop : 0f;
			setter(lerp(start, end, k + EaseTime(p)));
		}

		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
		{
			if (!active || isSequenced) return this;
			start = newStartValue is T v ? v : (T)Convert.ChangeType(newStartValue, typeof(T));
			startSet = true;
			if (newDuration > 0f) duration = durationParam = newDuration;
			bool wasStarted = startupDone;
			startupDone = false;
			fullPosition = 0f;
			completedLoops = 0;
			isComplete = false;
			if (wasStarted) { EnsureStartup(); ApplyLoop(0, 0f); }
			return this;
		}

		internal override void MakeFrom()
		{
			T current = getter();
			start = endParam;
			endParam = current;
			startSet = true;
			setter(start);
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public Tween tween;
			public TweenCallback callback;
			public float start, length, lastLocal;
			public bool touched;
		}

		readonly List<Item> items = new List<Item>();
		float lastTweenStart;
		internal float lastTau = -1f;
		internal bool suppressInternal;

		internal Sequence() { easeType = Ease.Linear; }

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Join(Tween t) { return Insert(lastTweenStart, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			if (t == null || !t.active || t.isSequenced || t == this) return this;
			t.isSequenced = true;
			t.isPlaying = true;
			float at = atPosition + t.delay;
			t.delay = 0f;
			t.delayComplete = true;
			t.isSpeedBased = false;
			int n = t.LoopCount;
			float length = t.duration * (n < 0 ? 1 : n);
			if (n < 0) t.loops = 1;
			items.Add(new Item { tween = t, start = at, length = length });
			lastTweenStart = atPosition;
			duration = durationParam = Math.Max(duration, at + length);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration = durationParam = duration + Math.Max(0f, interval);
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			if (callback == null) return this;
			items.Add(new Item { callback = callback, start = atPosition });
			duration = durationParam = Math.Max(duration, atPosition);
			return this;
		}

		internal override void ApplyLoop(int loop, float pos)
		{
			float p = loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;
			UpdateNested(duration > 0f ? EaseTime(p) * duration : 0f);
		}

		internal override void BeginLoop(int loop)
		{
			if (loopType == LoopType.Yoyo) return;
			UpdateNested(-1f);
			lastTau = -1f;
		}

		void UpdateNested(float tau)
		{
			float prev = lastTau;
			lastTau = tau;
			bool fire = !suppressCallbacks && !suppressInternal;
			if (tau >= prev)
			{
				for (int i = 0; i < items.Count && active; i++)
				{
					Item it = items[i];
					if (it.callback != null)
					{
						if (prev < it.start && it.start <= tau && fire)
						{
							try { it.callback(); } catch (Exception e) { Debug.LogException(e); }
						}
					}
					else if (tau >= it.start || it.touched) Step(it, tau, fire);
				}
			}
			else
			{
				for (int i = items.Count - 1; i >= 0 && active; i--)
					if (items[i].tween != null && items[i].touched) Step(items[i], tau, false);
			}
		}

		void Step(Item it, float tau, bool fire)
		{
			float local = Math.Min(Math.Max(tau - it.start, 0f), it.length);
			if (it.touched && local == it.lastLocal) return;
			if (IsDestroyed(it.tween.target)) { KillSilently(); return; }
			it.touched = true;
			it.lastLocal = local;
			it.tween.Goto(local, fire);
		}

		internal override void Deactivate()
		{
			base.Deactivate();
			foreach (Item it in items)
				if (it.tween != null) it.tween.Deactivate();
		}
	}

	/// <summary>
	/// Unlike DOTween, this class has no global timeScale and no default settings. Each tween
	/// advances by its own timeScale times the frame delta, and new tweens start with the fixed
	/// defaults written in Tween.
	/// </summary>
	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			// This returns a plain Tweener. DOTween's float To returns a TweenerCore with float
			// options, so code that stores the result as a TweenerCore will not build against this
			// stub.
			return Lerps.Float(getter, setter, endValue, duration);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			if (targetOrId == null) return 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || t.isSequenced || !Matches(t, targetOrId)) continue;
				t.Kill(complete);
				count++;
			}
			return count;
		}

		public static int KillAll(bool complete = false)
		{
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || t.isSequenced) continue;
				t.Kill(complete);
				count++;
			}
			return count;
		}

		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			if (targetOrId == null) return false;
			foreach (Tween t in tweens)
				if (t.active && !t.isSequenced && Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying)) return true;
			return false;
		}

		static bool Matches(Tween t, object targetOrId) { return Equals(t.id, targetOrId) || Equals(t.target, targetOrId); }

		// Engine hook: called once per frame by the loop, after Update and coroutines, before LateUpdate.
		internal static void StandInUpdate(float deltaTime, float unscaledDeltaTime)
		{
			int n = tweens.Count;
			for (int i = 0; i < n && i < tweens.Count; i++)
			{
				Tween t = tweens[i];
				if (!t.active || t.isSequenced) continue;
				if (Tween.IsDestroyed(t.target)) { t.KillSilently(); continue; }
				if (!t.isPlaying) continue;
				try { t.Advance((t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale); }
				catch (Exception e) { Debug.LogException(e); t.KillSilently(); }
			}
			tweens.RemoveAll(t => !t.active || t.isSequenced);
		}

		// Engine hook: drops every tween (between tests).
		internal static void StandInReset()
		{
			foreach (Tween t in tweens.ToArray()) t.Deactivate();
			tweens.Clear();
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			var t = new ValueTweener<float>(() => from, v => onVirtualUpdate(v), to, duration, Lerps.LerpFloat);
			t.distance = (a, b) => Math.Abs(b - a);
			return t.WithStart(from);
		}

		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence().AppendInterval(delay);
			s.onStepComplete = callback;
			s.isIndependentUpdate = ignoreTimeScale;
			return s;
		}
	}

	internal static class Lerps
	{
		internal static float LerpFloat(float a, float b, float t) { return a + (b - a) * t; }
		internal static Vector2 LerpV2(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
		internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		internal static Color LerpColor(Color a, Color b, float t) { return a + (b - a) * t; }

		internal static Tweener Float(DOGetter<float> g, DOSetter<float> s, float end, float duration, object target = null)
		{
			var t = new ValueTweener<float>(g, s, end, duration, LerpFloat) { target = target };
			t.distance = (a, b) => Math.Abs(b - a);
			return t;
		}

		internal static Tweener V2(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float duration, object target)
		{
			var t = new ValueTweener<Vector2>(g, s, end, duration, LerpV2) { target = target };
			t.distance = (a, b) => (b - a).magnitude;
			return t;
		}

		internal static Tweener V3(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration, object target)
		{
			var t = new ValueTweener<Vector3>(g, s, end, duration, LerpV3) { target = target };
			t.distance = (a, b) => (b - a).magnitude;
			return t;
		}

		internal static Tweener Color(DOGetter<Color> g, DOSetter<Color> s, Color end, float duration, object target)
		{
			return new ValueTweener<Color>(g, s, end, duration, LerpColor) { target = target };
		}
	}

	/// <summary>
	/// Only these settings exist here. DOTween's SetLoops, SetAutoKill, SetUpdate, OnUpdate, OnKill
	/// and the others are missing, so loops, loop type, autoKill and independent update keep their
	/// defaults unless code inside the stub sets them. DelayedCall is one case that does, for
	/// independent update.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t.active) t.easeType = ease == Ease.Unset ? (t is Sequence ? Ease.Linear : Ease.OutQuad) : ease;
			return t;
		}

		public static T SetId<T>(this T t, object objectId) where T : Tween { if (t.active) t.id = objectId; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t.active && !t.isSequenced && !t.startupDone)
			{
				t.delay = delay;
				t.delayElapsed = 0f;
				t.delayComplete = delay <= 0f;
			}
			return t;
		}

		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
		{
			if (t.active && !t.isSequenced && !(t is Sequence)) t.isSpeedBased = isSpeedBased;
			return t;
		}

		public static T From<T>(this T t) where T : Tweener
		{
			if (t.active && !t.startupDone) t.MakeFrom();
			return t;
		}

		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t.active) t.onPlay = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t.active) t.onComplete = action; return t; }
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Easing
{
	// Robert Penner's easing equations; time/duration is the normalized progress.
	public static class EaseManager
	{
		const float HalfPi = (float)(Math.PI / 2), Pi = (float)Math.PI, TwoPi = (float)(Math.PI * 2);

		/// <summary>
		/// Unlike DOTween's Evaluate, this takes no custom ease function and no period. The elastic
		/// eases therefore always use the fixed periods set inside each case.
		/// </summary>
		public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude)
		{
			if (duration <= 0f) return 1f;
			float t = time / duration;
			float s = overshootOrAmplitude;
			switch (easeType)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Cos(t * HalfPi);
				case Ease.OutSine: return Sin(t * HalfPi);
				case Ease.InOutSine: return -0.5f * (Cos(Pi * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.InOutCubic: t *= 2f; if (t < 1f) return 0.5f * t * t * t; t -= 2f; return 0.5f * (t * t * t + 2f);
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
				case Ease.InOutQuart: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t; t -= 2f; return -0.5f * (t * t * t * t - 2f);
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
				case Ease.InOutQuint: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t * t; t -= 2f; return 0.5f * (t * t * t * t * t + 2f);
				case Ease.InExpo: return t <= 0f ? 0f : Pow2(10f * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow2(-10f * t);
				case Ease.InOutExpo:
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					t *= 2f;
					return t < 1f ? 0.5f * Pow2(10f * (t - 1f)) : 0.5f * (2f - Pow2(-10f * (t - 1f)));
				case Ease.InCirc: return -(Sqrt(1f - t * t) - 1f);
				case Ease.OutCirc: t -= 1f; return Sqrt(1f - t * t);
				case Ease.InOutCirc: t *= 2f; if (t < 1f) return -0.5f * (Sqrt(1f - t * t) - 1f); t -= 2f; return 0.5f * (Sqrt(1f - t * t) + 1f);
				case Ease.InElastic:
				{
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					float p = 0.3f, a, sh; Elastic(s, p, out a, out sh);
					t -= 1f;
					return -(a * Pow2(10f * t) * Sin((t - sh) * TwoPi / p));
				}
				case Ease.OutElastic:
				{
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					float p = 0.3f, a, sh; Elastic(s, p, out a, out sh);
					return a * Pow2(-10f * t) * Sin((t - sh) * TwoPi / p) + 1f;
				}
				case Ease.InOutElastic:
				{
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					float p = 0.3f * 1.5f, a, sh; Elastic(s, p, out a, out sh);
					t = t * 2f - 1f;
					if (t < 0f) return -0.5f * (a * Pow2(10f * t) * Sin((t - sh) * TwoPi / p));
					return a * Pow2(-10f * t) * Sin((t - sh) * TwoPi / p) * 0.5f + 1f;
				}
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.InOutBack:
					s *= 1.525f;
					t *= 2f;
					if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
					t -= 2f;
					return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
				case Ease.InBounce: return 1f - OutBounce(1f - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
				default: return -t * (t - 2f);
			}
		}

		static void Elastic(float amplitude, float p, out float a, out float shift)
		{
			if (amplitude < 1f) { a = 1f; shift = p / 4f; }
			else { a = amplitude; shift = p / TwoPi * (float)Math.Asin(1f / a); }
		}

		static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		static float Sin(float x) { return (float)Math.Sin(x); }
		static float Cos(float x) { return (float)Math.Cos(x); }
		static float Sqrt(float x) { return (float)Math.Sqrt(Math.Max(0f, x)); }
		static float Pow2(float x) { return (float)Math.Pow(2, x); }
	}
}

namespace DG.Tweening.Plugins.Options
{
	public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }
}
