// Stand-in for the audio toolkit (AudioController, AudioCategory, AudioItem, AudioSubItem, AudioObject): items by id, sub-items picked per mode, played on an AudioSource at a place.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class AudioSubItem
{
	public AudioSubItemType SubItemType = AudioSubItemType.Clip;
	public float Probability = 1f;
	public string ItemModeAudioID;
	public AudioClip Clip;
	public float Volume = 1f;
	public float PitchShift;
	public float RandomPitch;
	public float RandomVolume;
}

[Serializable]
public class AudioItem
{
	public enum LoopMode { DoNotLoop, LoopSubitem, LoopSequence }

	public string Name;
	public LoopMode Loop = LoopMode.DoNotLoop;
	public float Volume = 1f;
	public AudioPickSubItemMode SubItemPickMode = AudioPickSubItemMode.RandomNotSameTwice;
	public AudioSubItem[] subItems = new AudioSubItem[0];
	[NonSerialized] public int _lastChosen = -1;
	[NonSerialized] public AudioCategory category;

	internal List<int> Pick(bool resting)
	{
		List<int> picks = new List<int>();
		int n = subItems == null ? 0 : subItems.Length;
		if (n == 0) return picks;
		switch (SubItemPickMode)
		{
			case AudioPickSubItemMode.Disabled: picks.Add(0); break;
			case AudioPickSubItemMode.Random: picks.Add(Weighted(-1)); break;
			case AudioPickSubItemMode.RandomNotSameTwice: picks.Add(Weighted(n > 1 ? _lastChosen : -1)); break;
			case AudioPickSubItemMode.Sequence: picks.Add((_lastChosen + 1) % n); break;
			case AudioPickSubItemMode.SequenceWithRandomStart: picks.Add(resting || _lastChosen < 0 ? Random.Range(0, n) : (_lastChosen + 1) % n); break;
			case AudioPickSubItemMode.AllSimultaneously: for (int i = 0; i < n; i++) picks.Add(i); break;
			case AudioPickSubItemMode.TwoSimultaneously:
				picks.Add(Weighted(-1));
				if (n > 1) picks.Add(Weighted(picks[0]));
				break;
			case AudioPickSubItemMode.StartLoopSequenceWithFirst:
				picks.Add(resting || n == 1 ? 0 : 1 + (Mathf.Max(_lastChosen, 0) % (n - 1)));
				break;
			case AudioPickSubItemMode.RandomNotSameTwiceOddsEvens:
				int half = n / 2;
				if (n < 2) picks.Add(0);
				else if (_lastChosen >= half) picks.Add(Random.Range(0, half));
				else picks.Add(Random.Range(half, n));
				break;
		}
		_lastChosen = picks[picks.Count - 1];
		return picks;
	}

	// A random index weighted by Probability, leaving out one index.
	private int Weighted(int exclude)
	{
		float total = 0f;
		for (int i = 0; i < subItems.Length; i++) if (i != exclude) total += Mathf.Max(0f, subItems[i].Probability);
		if (total <= 0f)
		{
			int k = Random.Range(0, subItems.Length - (exclude >= 0 ? 1 : 0));
			return exclude >= 0 && k >= exclude ? k + 1 : k;
		}
		float r = Random.value * total;
		int last = 0;
		for (int i = 0; i < subItems.Length; i++)
		{
			if (i == exclude) continue;
			float p = Mathf.Max(0f, subItems[i].Probability);
			if (p <= 0f) continue;
			last = i;
			if (r < p) return i;
			r -= p;
		}
		return last;
	}
}

[Serializable]
public class AudioCategory
{
	public float Volume = 1f;
	public AudioItem[] AudioItems = new AudioItem[0];
}

public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories = new AudioCategory[0];

	internal static readonly List<AudioObject> s_Objects = new List<AudioObject>();
	internal static readonly List<string> s_Played = new List<string>();

	static AudioController()
	{
		Engine.s_Reset += () => { s_Objects.Clear(); s_Played.Clear(); };
	}

	public static AudioItem GetAudioItem(string audioID)
	{
		foreach (AudioController controller in FindObjectsOfType<AudioController>())
		{
			if (controller.AudioCategories == null) continue;
			foreach (AudioCategory cat in controller.AudioCategories)
			{
				if (cat?.AudioItems == null) continue;
				foreach (AudioItem item in cat.AudioItems)
				{
					if (item == null || item.Name != audioID) continue;
					item.category = cat;
					return item;
				}
			}
		}
		return null;
	}

	public static AudioObject Play(string audioID, Transform parentObj)
	{
		return Play(audioID, parentObj ? parentObj.position : Vector3.zero, parentObj);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null)
		{
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return null;
		}
		bool resting = !s_Objects.Exists(o => o && o.audioItem == item);
		AudioObject first = null;
		foreach (int index in item.Pick(resting))
		{
			AudioSubItem sub = item.subItems[index];
			AudioObject played = sub == null ? null
				: sub.SubItemType == AudioSubItemType.Item ? Play(sub.ItemModeAudioID, worldPosition, parentObj)
				: Spawn(item, sub, worldPosition, parentObj);
			if (first == null) first = played;
		}
		return first;
	}

	public static void Stop(string audioID) { Stop(audioID, 0f); }

	public static void Stop(string audioID, float fadeOutLength)
	{
		foreach (AudioObject o in s_Objects.ToArray())
		{
			if (o && o.audioID == audioID) o.Stop(fadeOutLength);
		}
	}

	private static AudioObject Spawn(AudioItem item, AudioSubItem sub, Vector3 worldPosition, Transform parent)
	{
		// A new bare GameObject is made for every play and destroyed when it ends, unlike the
		// toolkit, which spawns its AudioObject prefab and can pool these objects.
		GameObject go = new GameObject("AudioObject:" + item.Name);
		go.transform.position = worldPosition;
		if (parent) go.transform.SetParent(parent, true);
		go.AddComponent<AudioSource>();
		AudioObject obj = go.AddComponent<AudioObject>();
		obj.Setup(item, sub);
		s_Played.Add(item.Name);
		return obj;
	}
}

[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour
{
	[NonSerialized] private AudioItem m_Item;
	[NonSerialized] private AudioSource m_Source;
	[NonSerialized] private float m_BaseVolume = 1f, m_Volume = 1f, m_Fade = 1f, m_FadeSpeed;
	[NonSerialized] private float m_Time;
	[NonSerialized] private bool m_Playing, m_Paused;

	public string audioID { get { return m_Item?.Name; } }
	public AudioItem audioItem { get { return m_Item; } }
	public float clipLength { get { return m_Source != null && m_Source.clip != null ? m_Source.clip.length : 0f; } }
	public float pitch { get { return m_Source.pitch; } set { m_Source.pitch = value; } }

	internal void Setup(AudioItem item, AudioSubItem sub)
	{
		m_Item = item;
		m_Source = GetComponent<AudioSource>();
		AudioController.s_Objects.Add(this);
		UseSubItem(sub);
		Play();
	}

	private void UseSubItem(AudioSubItem sub)
	{
		float semitones = sub.PitchShift + (sub.RandomPitch != 0f ? Random.Range(-sub.RandomPitch, sub.RandomPitch) : 0f);
		float randomVolume = sub.RandomVolume != 0f ? Random.Range(-sub.RandomVolume, sub.RandomVolume) : 0f;
		m_BaseVolume = Mathf.Clamp01(sub.Volume + randomVolume) * m_Item.Volume * (m_Item.category != null ? m_Item.category.Volume : 1f);
		m_Source.clip = sub.Clip;
		m_Source.pitch = Mathf.Pow(2f, semitones / 12f);
		ApplyVolume();
	}

	private void ApplyVolume() { if (m_Source != null) m_Source.volume = m_BaseVolume * m_Volume * m_Fade; }

	// Resumes a paused object, otherwise plays its clip from the start.
	public void Play()
	{
		if (m_Paused)
		{
			m_Paused = false;
			m_Source.UnPause();
			return;
		}
		m_Time = 0f;
		m_Fade = 1f;
		m_FadeSpeed = 0f;
		ApplyVolume();
		m_Playing = true;
		m_Source.loop = m_Item.Loop == AudioItem.LoopMode.LoopSubitem;
		m_Source.Play();
	}

	public void Pause()
	{
		if (!m_Playing || m_Paused) return;
		m_Paused = true;
		m_Source.Pause();
	}

	public void Stop() { Stop(0f); }

	public void Stop(float fadeOutLength)
	{
		if (fadeOutLength > 0f && m_Playing && !m_Paused)
		{
			m_FadeSpeed = m_Fade / fadeOutLength;
			return;
		}
		Finish();
	}

	private void Update()
	{
		if (!m_Playing || m_Paused) return;
		float dt = Time.deltaTime;
		if (m_FadeSpeed > 0f)
		{
			m_Fade = Mathf.Max(0f, m_Fade - m_FadeSpeed * dt);
			ApplyVolume();
			if (m_Fade <= 0f) { Finish(); return; }
		}
		m_Time += dt * Mathf.Abs(m_Source.pitch);
		if (m_Time < clipLength) return;
		if (m_Item.Loop == AudioItem.LoopMode.DoNotLoop) { Finish(); return; }
		m_Time = clipLength > 0f ? m_Time % clipLength : 0f;
		if (m_Item.Loop != AudioItem.LoopMode.LoopSequence) return;
		List<int> next = m_Item.Pick(false);
		if (next.Count > 0 && m_Item.subItems[next[0]] != null && m_Item.subItems[next[0]].SubItemType == AudioSubItemType.Clip) UseSubItem(m_Item.subItems[next[0]]);
		m_Source.Play();
	}

	private void Finish()
	{
		m_Playing = m_Paused = false;
		if (m_Source) m_Source.Stop();
		Destroy(gameObject);
	}

	private void OnDestroy() { AudioController.s_Objects.Remove(this); }
}
