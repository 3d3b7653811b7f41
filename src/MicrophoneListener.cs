/*
 * Reads a microphone through a one-second looping buffer split into two halves, copying each half
 * into the clip of RecordedAudio once the device has written past it. Initialize runs when the app
 * reports that it is initialized; it attaches this object under the user camera and picks the first device.
 * StartRecording and StopRecording manage _currentlyRecording and the enumerator, and
 * StopRecording also ends the device capture and stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class MicrophoneListener : MonoBehaviour
{
    private string _microphoneID = null;
    private AudioClip _recording = null;
    private int _recordingHZ = 44100;
    private int _recordingBufferSize = 1;
    private AudioSource _audio = null;
    private IEnumerator _microphoneListener = null;
    private bool _currentlyRecording = false;

    public AudioSource RecordedAudio
    {
        get { return _audio; }
    }

    void Start()
    {
        AppController.AppIsInitialized += Initialize;
    }

    void Initialize()
    {
        transform.parent = AppController.Instance.ArLayer.UserCamera.transform;
        _microphoneID = Microphone.devices[0];
    }
    
    void OnDestroy()
    {
        AppController.AppIsInitialized -= Initialize;
        StopRecording();
    }

    public void StartRecording()
    {
        if (!_currentlyRecording)
        {
            _microphoneListener = RecordingHandler();
            _currentlyRecording = true;
            StartCoroutine(_microphoneListener);
        }
    }

    public void StopRecording()
    {
        if (_currentlyRecording)
        {
            Microphone.End(_microphoneID);
            StopCoroutine(_microphoneListener);
            _currentlyRecording = false;
        }
    }

    IEnumerator RecordingHandler()
    {
        _recording = Microphone.Start(_microphoneID, true, _recordingBufferSize, _recordingHZ);
        yield return null;

        if (_recording == null)
        {
            StopRecording();
            yield break;
        }

        bool bFirstBlock = true;
        // With a one-second buffer at 44100 Hz the clip holds 44100 samples per channel, so
        // midPoint is 22050.
        int midPoint = _recording.samples / 2;
        float[] samples = null;

        while (_currentlyRecording && _recording != null)
        {
            int writePos = Microphone.GetPosition(_microphoneID);

            // Ends the loop when the position is out of range or the device has stopped.
            if (writePos > _recording.samples || !Microphone.IsRecording(_microphoneID))
            {
                StopRecording();
                yield break;
            }

            // The first half is copied once writing reaches the midpoint, and the second half once
            // the position has wrapped back below it; bFirstBlock then flips.
            if ((bFirstBlock && writePos >= midPoint)|| (!bFirstBlock && writePos < midPoint))
            {
                samples = new float[midPoint];
                _recording.GetData(samples, bFirstBlock ? 0 : midPoint);

                AudioSource micAudioToSend = _audio = _audio ?? gameObject.AddComponent<AudioSource>();
                micAudioToSend.clip = micAudioToSend.clip ?? AudioClip.Create("Recording", midPoint, _recording.channels, _recordingHZ, false);
                micAudioToSend.clip.SetData(samples, 0);

                bFirstBlock = !bFirstBlock;
            }
            else
            {
                // Otherwise waits about as long as the device needs to reach the next boundary: at
                // writePos 10000 in the first half, 12050 samples remain, about 0.27 s.
                int remaining = bFirstBlock ? (midPoint - writePos) : (_recording.samples - writePos);
                float timeRemaining = (float)remaining / _recordingHZ;

                yield return new WaitForSeconds(timeRemaining);
            }

        }

        yield break;

    }



}
