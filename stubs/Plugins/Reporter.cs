// Stand-in for the Reporter log viewer (Unity Logs Viewer): keeps the latest log lines and draws them as labels.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	private const int Lines = 5;
	private readonly List<string> m_Lines = new List<string>();

	private void OnEnable() { Application.logMessageReceived += OnLog; }

	private void OnDisable() { Application.logMessageReceived -= OnLog; }

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		m_Lines.Add(type == LogType.Log ? condition : type + ": " + condition);
		if (m_Lines.Count > Lines) m_Lines.RemoveAt(0);
	}

	public void OnGUIDraw()
	{
		for (int i = 0; i < m_Lines.Count; i++) GUI.Label(new Rect(10f, 10f + 20f * i, Screen.width - 20f, 20f), m_Lines[i]);
	}
}
