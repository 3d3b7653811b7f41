// Stand-in for the NativePermissionChecks plug-in: the OS answers for camera, microphone and photos come from StandIn; a request answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativePermissionChecks
{
	internal static readonly Dictionary<string, AuthorizationStatus> s_Status = new Dictionary<string, AuthorizationStatus>();
	internal static AuthorizationStatus s_RequestAnswer = AuthorizationStatus.Authorized;
	private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

	static NativePermissionChecks()
	{
		Engine.s_ModuleUpdate += OnFrame;
		Engine.s_Reset += () => { s_Status.Clear(); s_RequestAnswer = AuthorizationStatus.Authorized; s_Pending.Clear(); };
	}

	internal static AuthorizationStatus Get(string kind)
	{
		return s_Status.TryGetValue(kind, out AuthorizationStatus status) ? status : AuthorizationStatus.NotDetermined;
	}

	public static AuthorizationStatus GetCameraAuthorizationStatus() { return Get("Camera"); }
	public static AuthorizationStatus GetMicrophoneAuthorizationStatus() { return Get("Microphone"); }
	public static AuthorizationStatus GetPhotosAuthorizationStatus() { return Get("Photos"); }

	public static void RequestCameraAccess(Action<bool> callback) { Request("Camera", callback); }
	public static void RequestMicrophoneAccess(Action<bool> callback) { Request("Microphone", callback); }
	public static void RequestPhotosAccess(Action<bool> callback) { Request("Photos", callback); }

	// The OS asks the player only while undetermined; later requests get the stored answer. An answer of NotDetermined leaves the dialog open: no callback.
	private static void Request(string kind, Action<bool> callback)
	{
		if (Get(kind) == AuthorizationStatus.NotDetermined)
		{
			if (s_RequestAnswer == AuthorizationStatus.NotDetermined) return;
			s_Status[kind] = s_RequestAnswer;
		}
		bool authorized = Get(kind) == AuthorizationStatus.Authorized;
		if (callback != null) s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => callback(authorized)));
	}

	private static void OnFrame(float deltaTime)
	{
		foreach (KeyValuePair<int, Action> p in s_Pending.ToArray())
		{
			if (p.Key >= Time.frameCount) continue;
			s_Pending.Remove(p);
			try { p.Value(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
