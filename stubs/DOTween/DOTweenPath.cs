// Stand-in for the DOTween Pro plug-in's DOTweenPath component: moves its transform along waypoints over its duration.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public class DOTweenPath : MonoBehaviour
	{
		public float delay;
		public float duration = 1f;
		public Ease easeType = Ease.OutQuad;
		public int loops = 1;
		public LoopType loopType = LoopType.Restart;
		public string id = "";
		public bool isLocal;
		public bool isClosedPath;
		public PathType pathType = PathType.Linear;
		public OrientType orientType = OrientType.None;
		public Transform lookAtTransform;
		public Vector3 lookAtPosition;
		public float lookAhead = 0.01f;
		public bool autoPlay = true;
		public bool autoKill = true;
		public UnityEvent onComplete = new UnityEvent();
		public List<Vector3> wps = new List<Vector3>();
		[NonSerialized] public Tween tween;

		// The path starts where the transform stands when the tween is made: in Start, or on the first DO* call before it.
		void Start() { EnsureTween(); }

		void OnDestroy()
		{
			if (tween != null) tween.Kill();
		}

		void EnsureTween()
		{
			if (tween != null) return;
			Transform tr = transform;
			Vector3 start = isLocal ? tr.localPosition : tr.position;
			var points = new List<Vector3> { start };
			if (wps != null) points.AddRange(wps);
			if (isClosedPath) points.Add(start);
			PathPlugin.Path path = PathPlugin.Build(points, pathType == PathType.CatmullRom, isClosedPath);
			var t = new ValueTweener<float>(() => 0f, p => Move(tr, path, p), 1f, duration, Lerps.LerpFloat).WithStart(0f);
			t.target = tr;
			t.easeType = easeType;
			t.loops = loops;
			t.loopType = loopType;
			t.autoKill = autoKill;
			t.SetDelay(delay);
			if (!string.IsNullOrEmpty(id)) t.id = id;
			t.onComplete = () => { if (onComplete != null) onComplete.Invoke(); };
			if (!autoPlay) t.Pause();
			tween = t;
		}

		void Move(Transform tr, PathPlugin.Path path, float p)
		{
			Vector3 pos = path.Evaluate(p);
			if (isLocal) tr.localPosition = pos; else tr.position = pos;
			Vector3 dir = Vector3.zero;
			if (orientType == OrientType.ToPath)
			{
				float q = p + lookAhead;
				dir = q <= 1f ? path.Evaluate(q) - pos : isClosedPath ? path.Evaluate(q - 1f) - pos : pos - path.Evaluate(p - lookAhead);
			}
			else if (orientType == OrientType.LookAtTransform && lookAtTransform != null)
				dir = (isLocal ? lookAtTransform.localPosition : lookAtTransform.position) - pos;
			else if (orientType == OrientType.LookAtPosition)
				dir = lookAtPosition - pos;
			if (dir == Vector3.zero) return;
			if (isLocal) tr.localRotation = Quaternion.LookRotation(dir); else tr.rotation = Quaternion.LookRotation(dir);
		}

		public void DOPlay() { EnsureTween(); tween.Play(); }
		public void DOPause() { EnsureTween(); tween.Pause(); }
		public void DORewind() { EnsureTween(); tween.Rewind(); }
	}
}

namespace DG.Tweening.Plugins
{
	public static class PathPlugin
	{
		// A path sampled into short straight pieces, evaluated at constant speed by the fraction of its length.
		internal sealed class Path
		{
			internal Vector3[] samples;
			internal float[] lengths;

			internal Vector3 Evaluate(float p)
			{
				int last = samples.Length - 1;
				float total = lengths[last];
				if (last == 0 || total <= 0f) return samples[0];
				float d = Math.Min(Math.Max(p, 0f), 1f) * total;
				int lo = 0, hi = last;
				while (hi - lo > 1)
				{
					int mid = (lo + hi) / 2;
					if (lengths[mid] <= d) lo = mid; else hi = mid;
				}
				float seg = lengths[hi] - lengths[lo];
				return seg <= 0f ? samples[hi] : samples[lo] + (samples[hi] - samples[lo]) * ((d - lengths[lo]) / seg);
			}
		}

		internal static Path Build(List<Vector3> points, bool catmullRom, bool closed)
		{
			int count = points.Count;
			int unique = closed ? count - 1 : count;
			Func<int, Vector3> at = i => closed ? points[((i % unique) + unique) % unique] : points[Math.Min(Math.Max(i, 0), count - 1)];
			// Each CatmullRom segment is cut into 20 straight pieces, and Evaluate moves between
			// samples in straight lines, so the object follows chords of the curve; DOTween
			// instead computes the spline point itself at every step.
			int res = catmullRom ? 20 : 1;
			var samples = new List<Vector3> { points[0] };
			for (int s = 0; s < count - 1; s++)
			{
				Vector3 p0 = at(s - 1), p1 = at(s), p2 = at(s + 1), p3 = at(s + 2);
				for (int r = 1; r <= res; r++)
				{
					float u = r / (float)res;
					samples.Add(catmullRom
						? 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u))
						: p1 + (p2 - p1) * u);
				}
			}
			var lengths = new float[samples.Count];
			for (int i = 1; i < samples.Count; i++) lengths[i] = lengths[i - 1] + (samples[i] - samples[i - 1]).magnitude;
			return new Path { samples = samples.ToArray(), lengths = lengths };
		}
	}
}
