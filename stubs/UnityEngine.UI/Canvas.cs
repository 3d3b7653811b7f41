// Stand-in for Unity's Canvas, CanvasGroup and RectTransformUtility: screen-space canvases sized to the screen, groups that gate alpha, interaction and raycasts, and the screen/rect math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		private static readonly List<Canvas> s_Canvases = new List<Canvas>();
		private float m_ScaleFactor = 1f;

		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;

		static Canvas()
		{
			Engine.s_ModuleUpdate += dt => ForceUpdateCanvases();
			Engine.s_Reset += () => s_Canvases.Clear();
		}

		public Canvas() { s_Canvases.Add(this); }

		// Only a root canvas in screen space takes a scale factor, as in Unity.
		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { if (isRootCanvas && renderMode != RenderMode.WorldSpace && value > 0f) { m_ScaleFactor = value; UpdateRoot(); } }
		}

		internal bool isRootCanvas { get { return rootCanvas == this; } }

		internal Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform == null ? null : transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled) root = c;
				}
				return root;
			}
		}

		// The camera a screen point is read with: none for an overlay canvas (screen pixels are its world units),
		// the main camera for a world-space canvas that names none.
		internal Camera EventCamera
		{
			get
			{
				Canvas root = rootCanvas;
				if (root.renderMode == RenderMode.ScreenSpaceOverlay) return null;
				return root.worldCamera != null || root.renderMode == RenderMode.ScreenSpaceCamera ? root.worldCamera : Camera.main;
			}
		}

		public static void ForceUpdateCanvases()
		{
			s_Canvases.RemoveAll(c => c.m_Destroyed);
			foreach (Canvas c in s_Canvases.ToArray())
			{
				if (c.gameObject != null && !c.gameObject.IsRootAsset && c.isActiveAndEnabled) c.UpdateRoot();
			}
		}

		// Lays a root screen-space canvas over the screen: screen size over scale factor in canvas units, centred on the screen
		// (overlay, where one world unit is one pixel) or on the camera's plane at planeDistance.
		internal void UpdateRoot()
		{
			RectTransform rt = transform as RectTransform;
			if (rt == null || !isRootCanvas || renderMode == RenderMode.WorldSpace) return;
			Vector2 size = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
			if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
			if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
			if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
			if (rt.sizeDelta != size) Resize(rt, size);
			Vector3 position, scale;
			Quaternion rotation;
			Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
			if (cam == null)
			{
				position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				rotation = Quaternion.identity;
				scale = Vector3.one * m_ScaleFactor;
			}
			else
			{
				Transform ct = cam.transform;
				float worldHeight = 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
				position = ct.position + ct.forward * planeDistance;
				rotation = ct.rotation;
				scale = Vector3.one * (worldHeight / size.y);
			}
			if (rt.position != position) rt.position = position;
			if (rt.rotation != rotation) rt.rotation = rotation;
			if (rt.localScale != scale) rt.localScale = scale;
		}

		// Resizes the canvas rect keeping every child rect's anchored position, so children follow their anchors.
		private static void Resize(RectTransform rt, Vector2 size)
		{
			List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
			Collect(rt, kept);
			rt.sizeDelta = size;
			foreach (KeyValuePair<RectTransform, Vector2> k in kept) if (k.Key.anchoredPosition != k.Value) k.Key.anchoredPosition = k.Value;
		}

		private static void Collect(Transform parent, List<KeyValuePair<RectTransform, Vector2>> kept)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				if (parent.GetChild(i) is RectTransform child) kept.Add(new KeyValuePair<RectTransform, Vector2>(child, child.anchoredPosition));
				Collect(parent.GetChild(i), kept);
			}
		}

		internal static Canvas Of(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Canvas c = t.GetComponent<Canvas>();
				if (c != null && c.isActiveAndEnabled) return c;
			}
			return null;
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		// Whether every enabled group on the way up (to the first that ignores its parents) allows it.
		internal static bool Allows(Transform t, Func<CanvasGroup, bool> allows)
		{
			for (; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!allows(g)) return false;
					stop |= g.ignoreParentGroups;
				}
				if (stop) return true;
			}
			return true;
		}
	}

	public static class RectTransformUtility
	{
		// With no camera (an overlay canvas) a world point is already in screen pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 s = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(s.x, s.y);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorld(rect, screenPoint, cam, out Vector3 world)) return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
		}

		// Where the screen point's ray (straight into the screen without a camera) meets the rect's plane.
		private static bool ScreenPointToWorld(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 world)
		{
			world = Vector3.zero;
			if (rect == null) return false;
			Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, 0f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.forward;
			float denom = Vector3.Dot(normal, ray.direction);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(normal, rect.position - ray.origin) / denom;
			if (cam != null && t < 0f) return false;
			world = ray.GetPoint(t);
			return true;
		}
	}
}
