// Stand-in for the DOTween plug-in: the .DO* shortcut extension methods on Unity types that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// This overload has no snapping argument, unlike DOTween's DOMove, which takes an optional
		/// last snapping flag, so calls that pass one do not compile against this stub.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Lerps.V3(() => target.position, v => target.position = v, endValue, duration, target);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return Lerps.Float(() => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration, target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Lerps.V3(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Lerps.Float(() => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Lerps.Float(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Lerps.V3(() => target.localScale, v => target.localScale = v, endValue, duration, target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, false, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, true, endValue, duration, mode);
		}

		static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
		{
			if (mode == RotateMode.Fast)
			{
				var q = new ValueTweener<Quaternion>(() => local ? target.localRotation : target.rotation,
					v => { if (local) target.localRotation = v; else target.rotation = v; },
					Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped) { target = target };
				q.distance = Quaternion.Angle;
				return q;
			}
			if (mode == RotateMode.FastBeyond360)
			{
				return Lerps.V3(() => local ? target.localEulerAngles : target.eulerAngles,
					v => { if (local) target.localRotation = Quaternion.Euler(v); else target.rotation = Quaternion.Euler(v); },
					endValue, duration, target);
			}
			// WorldAxisAdd / LocalAxisAdd: endValue is an amount of rotation added to the start rotation.
			Quaternion start = Quaternion.identity;
			return Lerps.V3(() => { start = local ? target.localRotation : target.rotation; return Vector3.zero; },
				v =>
				{
					Quaternion r = mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(v) * start : start * Quaternion.Euler(v);
					if (local) target.localRotation = r; else target.rotation = r;
				},
				endValue, duration, target);
		}

		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
		{
			var q = new ValueTweener<Quaternion>(() => target.rotation, v => target.rotation = v, Quaternion.identity, duration, Quaternion.SlerpUnclamped) { target = target };
			q.distance = Quaternion.Angle;
			q.fixEnd = (start, unused) =>
			{
				Vector3 dir = towards - target.position;
				if (dir == Vector3.zero) return start;
				Quaternion look = Quaternion.LookRotation(dir, up ?? Vector3.up);
				if (axisConstraint == AxisConstraint.None) return look;
				Vector3 s = start.eulerAngles, e = look.eulerAngles;
				if (axisConstraint == AxisConstraint.X) return Quaternion.Euler(e.x, s.y, s.z);
				if (axisConstraint == AxisConstraint.Y) return Quaternion.Euler(s.x, e.y, s.z);
				if (axisConstraint == AxisConstraint.Z) return Quaternion.Euler(s.x, s.y, e.z);
				return look;
			};
			return q;
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3[] keys = PunchKeys(punch, vibrato, elasticity);
			return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v, Vector3.zero, duration,
				(start, unused, t) => start + EvalKeys(keys, t)) { target = target };
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3[] keys = PunchKeys(punch, vibrato, elasticity);
			return new ValueTweener<Vector3>(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), Vector3.zero, duration,
				(start, unused, t) => start + EvalKeys(keys, t)) { target = target };
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			var keys = new Vector3[n + 1];
			Vector3 dir = Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward;
			for (int i = 1; i < n; i++)
			{
				keys[i] = dir * (strength * (fadeOut ? (n - i) / (float)n : 1f));
				float r = randomness;
				dir = Quaternion.Euler(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r)) * -dir;
			}
			return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, Vector3.zero, duration,
				(start, unused, t) =>
				{
					Vector3 p = start + EvalKeys(keys, t);
					return snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
				}) { target = target };
		}

		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration);
		}

		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration);
		}

		// Moves straight to endValue while hopping numJumps times along +Y (each hop a parabola of height jumpPower);
		// the returned Sequence carries the ease (DOTween's default) and the transform as target.
		static Sequence Jump(Transform target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			int jumps = Math.Max(1, numJumps);
			var move = new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, t) =>
			{
				float u = t * jumps;
				u -= (float)Math.Floor(u);
				return a + (b - a) * t + Vector3.up * (4f * jumpPower * u * (1f - u));
			}) { target = target, easeType = Ease.Linear };
			Sequence s = DOTween.Sequence().Insert(0f, move);
			s.target = target;
			// The stub fixes OutQuad, which is only DOTween's starting default; DOTween sets the
			// jump sequence to its current default ease, so a changed default ease is not followed
			// here.
			s.easeType = Ease.OutQuad;
			return s;
		}

		static Vector3[] PunchKeys(Vector3 punch, int vibrato, float elasticity)
		{
			int n = Math.Max(1, vibrato);
			var keys = new Vector3[n + 2];
			float back = Math.Min(Math.Max(elasticity, 0f), 1f);
			for (int i = 1; i <= n; i++)
				keys[i] = punch * ((n - i + 1) / (float)n * ((i & 1) == 1 ? 1f : -back));
			return keys;
		}

		static Vector3 EvalKeys(Vector3[] keys, float t)
		{
			int last = keys.Length - 1;
			float f = Math.Min(Math.Max(t, 0f), 1f) * last;
			int i = (int)f;
			if (i >= last) return keys[last];
			return keys[i] + (keys[i + 1] - keys[i]) * (f - i);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return Lerps.Color(() => target.color, c => target.color = c, endValue, duration, target);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return Lerps.Float(() => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, target);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Lerps.Float(() => target.alpha, v => target.alpha = v, endValue, duration, target);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Lerps.Float(() => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, target);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return Lerps.V2(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return Lerps.Float(() => target.anchoredPosition.y, v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration, target);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return Lerps.V2(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, target);
		}
	}
}
