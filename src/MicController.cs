/*
 * Records a chosen microphone into a looping clip and measures the level of the newest samples
 * every frame, so other code can tell when the user is speaking. State lives on the singleton
 * instance and is read through static properties, and recording counts as active whenever the clip
 * exists. SetMic, ForceStart, ForceStop and ForceReset drive StartRecording and EndRecording;
 * while recordContinuously is true, every stop starts a new recording at once. SampleLevel turns
 * the newest 512 samples into a level through GetVolume, stamps silence and sound times, and
 * raises the volume event above the sensitivity.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class MicController : MonoSingleton<MicController> {
    public static Events.ObjectEvent OnAudioCaptured;

    public static float sensitivity {
        get {
            if (Instance == null)
                return -123;
            return Instance.mAudioSensitivity;
        }

        set {
            if (Instance == null)
                return;

            Instance.mAudioSensitivity = value;
        }
    }

    public static float timeSinceSilenceDetected {
        get {
            // Seconds since SampleLevel last saw a level at or below the sensitivity; like the
            // other getters without a null check, it needs the instance to exist.
            return Time.time - Instance.mLastSilence;
        }
    }

    public static float timeSinceSoundDetected {
        get {
            return Time.time - Instance.mLastSound;
        }
    }

    public static int sampleRate {
        get {
            return Instance.mAudioClip.frequency;
        }
    }
    public static AudioClip clip {
        get {
            return Instance.mAudioClip;
        }
    }

    public static float level {
        get {
            return Instance.mAudioLevel;
        }
    }

    public static bool isRecording {
        get {
            if (Instance == null)
                return false;
            return Instance.mAudioClip != null;
        }
    }

    public static string micName {
        get {
            return (Instance.mMicName);
        }
    }

    public override void OnDestroy ()
    {
        // Ends the device capture before the singleton's own teardown runs.
        if (Microphone.IsRecording(mMicName)) {
            Microphone.End (mMicName);
        }
        base.OnDestroy ();
    }

    public static bool SetMic(string deviceName)
    {
        // A null or empty name turns continuous recording off, stops any capture and stores that
        // name, so a later start falls back to device selection in StartRecording.
        if(string.IsNullOrEmpty(deviceName))
        {
            recordContinuously = false; // stop continuous recording as well
            Instance.ForceStop();
            Instance.mMicName = deviceName; // set to null
            Debug.Log("Mic device set to none.");
            return true;
        }

        bool hasDevice = false;
        foreach (string device in Microphone.devices) {
            if (device == deviceName) {
                hasDevice = true;
            }
        }
        if (!hasDevice) {
            Debug.Log ("No such device: " + deviceName);
            return false;
        }
        // Continuous recording is switched off around ForceStop so that EndRecording does not
        // restart on the old device; it is restored before ForceStart opens the new one.
        bool recordState = recordContinuously;
        recordContinuously = false; // stop record on continuous
        // stop recording on last device
        Instance.ForceStop();
        Instance.mMicName = deviceName;
        Instance.transform.parent = AppController.Instance.ArLayer.UserCamera.transform;
        recordContinuously = recordState;
        Instance.ForceStart(); // start recording on new input device

        return true;
    }

    public static float currentPosition {
        get {
            // Device position in seconds: the sample position divided by the clip frequency, or 0
            // while no clip exists.
            if(!isRecording || Instance.mAudioClip == null)
            {
                return 0;
            }
            return (float)Microphone.GetPosition (micName) / Instance.mAudioClip.frequency;
        }
    }

    public static float currentLength {
        get {
            if(!isRecording || Instance.mAudioClip == null)
            {
                return 0;
            }
            return Instance.mAudioClip.length;
        }        
    }

    public static bool recordContinuously = true; // stop recording when no mics are connected, or saving needs to be done.

    protected float mLastSilence;
    protected float mLastSound; 
    protected float mAudioLevel;
    protected string mMicName = string.Empty;
    private AudioClip mAudioClip;

    [SerializeField] protected float mAudioSensitivity = 80;
    [SerializeField] private GameEvent _volumeDetected;
    protected bool mIsRecording
    {
        get
        {
            if(string.IsNullOrEmpty(micName))
            {
                return false;
            }
            return Microphone.IsRecording(micName);
        }
    }

    /// <summary>
    /// Clip length in seconds passed to Microphone.Start; the clip loops, so the write position
    /// wraps after this many seconds.
    /// </summary>
    int mLoopLength = 400;
    /// <summary>
    /// Floor applied by GetVolume: levels below it are reported as 0.
    /// </summary>
    float mMicVolumeSensitivity = 0.25f;

    public void ForceStart()
    {
        // Only logs when no mic name is set; StartRecording still runs and then picks a device
        // itself.
        if (string.IsNullOrEmpty(micName))
        {
            Debug.Log("Mic cannot be null, set mic via SetMic(string deviceName).");
        }
        if (!isRecording)
            StartRecording();
    }

    public void ForceReset()
    {
        // Unlike ForceStop, this drops the clip without raising OnAudioCaptured before the
        // optional restart.
        if (isRecording) {
            Microphone.End (mMicName);
            Debug.Log ("Recording stopped.");
            mAudioClip.UnloadAudioData();
            mAudioClip = null;
            if (recordContinuously)
                StartRecording();
        }
    }

    public void ForceStop()
    {
        if (isRecording) {
            EndRecording ();
        }
    }


    void Init()
    {
        StartRecording();
    }

    void Update()
    {
        SampleLevel ();
    }

    public void SampleLevel()
    {
        if (isRecording) {
            int lastPosition = Microphone.GetPosition (mMicName);

            // if we are either at the start (microphone hardware buffer failure),
            // or if we are at the end (loop failure)
            if (lastPosition < 512) {
                return;
            }

            float[] data = new float[512];
            // Reads the 512 samples that end just before the current write position.
            int offset = lastPosition - 512;

            mAudioClip.GetData (data, offset);
            float sample = GetVolume (data);

            // The comparison uses the level stored by the previous call and the new sample is
            // stored afterwards, so the silence and sound times lag the measured level by one
            // frame.
            if(mAudioLevel <= mAudioSensitivity)
            {
                mLastSilence = Time.time;
            }
            else
            {
                
                mLastSound = Time.time;
                // Raised on every frame whose level is above the sensitivity, not only when sound
                // starts.
                _volumeDetected.Raise(this);
            }
            mAudioLevel = sample;
        } else {
            mAudioLevel = 0;
            // since we have no microphone we cannot register silences or 
            // sound, so just pretend
            mLastSound = Time.time;
            mLastSilence = Time.time;
        }
    }

    void StartRecording()
    {
        if (string.IsNullOrEmpty (mMicName)) {
            mMicName = Microphone.devices [0];
        }

        string secondaryMic = string.Empty;
        // Keeps the last device whose lowercased name lacks the filtered substring and, if there
        // is one, uses it instead of the stored name, so this can replace a device chosen through
        // SetMic.
        foreach(string deviceName in Microphone.devices)
        {
            if (!deviceName.ToLower().Contains("xbox"))
                secondaryMic = deviceName;
        }

        if (!string.IsNullOrEmpty(secondaryMic))
        {
            mMicName = secondaryMic;
        }

        if (mAudioClip != null) {
            Microphone.End (mMicName);
            mAudioClip = null;
        }

        int minFreq;
        int maxFreq;
        Microphone.GetDeviceCaps(micName, out minFreq, out maxFreq);

        Debug.Log ("Starting mic: " + mMicName);
        // GetDeviceCaps reports 0 for both bounds when the device accepts any rate, and then 44100
        // Hz is used; otherwise the lowest supported rate is used.
        mAudioClip = Microphone.Start (micName, true, mLoopLength, (minFreq==0) ? (44100) : (minFreq));
        mLastSilence = Time.time;
        Debug.Log ("Recording started.");
    }

    protected void EndRecording()
    {
        Microphone.End (mMicName);
        Debug.Log ("Recording stopped.");
        // Listeners receive the clip before its data is unloaded and the reference is cleared.
        if (OnAudioCaptured != null)
        {
            OnAudioCaptured(mAudioClip);
        }
        mAudioClip.UnloadAudioData();
        mAudioClip = null;
        if (recordContinuously)
            StartRecording();
    }

    float GetVolume(float[] audioData)
    {
        if (audioData.Length == 0) {
            Debug.LogWarning ("No data");
            return 0;
        }

        // We could determine size from the clip, but whatever, this will be more than enough
        int dataSize = 128;


        if (audioData.Length < dataSize) {
            dataSize = audioData.Length;
            Debug.Log (string.Format ("Not enough data, will be using {0} samples.", dataSize));
        }
        float levelMax = 0;
        for (int i = 0; i < dataSize; ++i) {
            // Taking the square root of the largest squared sample gives the largest absolute
            // sample. A peak of 0.1 becomes 100, above the default sensitivity of 80, while a peak
            // of 0.0002 becomes 0.2 and is zeroed by the floor.
            float wavePeak = audioData [i] * audioData [i];
            if (levelMax < wavePeak) {
                levelMax = wavePeak;
            }
        }

        float rms = Mathf.Sqrt (levelMax);
        float db = rms * 1000;

        if (db < mMicVolumeSensitivity)
            db = 0;
        return db;
    }

    /// <summary>
    /// Delegate types used by the static events; OnAudioCaptured uses ObjectEvent and receives the
    /// clip.
    /// </summary>
    public class Events
	{
		public delegate void Event<in T>(T f);
		public delegate void NullEvent();
		public delegate void ObjectEvent(object o);
		public delegate void StringEvent(string s);
    }
}
