/*
 * Records a video of a camera's view through NatCorder's Replay between a start and a stop game
 * event. A countdown in Update stops the recording by itself after a timeout. When Replay reports
 * the finished file, the stop event is raised again, along with an event carrying the video path;
 * the file is then copied to the device gallery and the local file is deleted in the gallery
 * callback. The frame size is capped at a maximum resolution while keeping the camera's aspect ratio.
 */
using System.IO;
using NatCorderU.Core;
using UnityEngine;

public class SnapshotVideoTaker : MonoBehaviour
{
	[Header( "Camera Setup (None = Camera.main)" )]
	[SerializeField]
	private Camera _sourceCamera;

	[SerializeField]
	private VideoConfiguration _videoConfiguration;

	[Header( "Event to listen to" )]
	[SerializeField]
	private GameEvent _onStartRecording;

	[SerializeField]
	private GameEvent _onStopRecording;

	[Header( "Events raised" )]
	[SerializeField]
	private GameEventVideoSnapshot _raiseVideoRecorded;

	[Header( "Recording Settings" )]
	[SerializeField]
	private float _recordingTimeout = 15.0f;

	private bool  _isRecording;
	/// <summary>
	/// Reset to _recordingTimeout on each start and counted down every frame while _isRecording is
	/// set.
	/// </summary>
	private float _recordingTimoutCountdown;

	private void Start()
	{
		_onStartRecording.AddAction( this, OnStartRecording );
		_onStopRecording.AddAction( this, OnStopRecording );
	}

	private void Update()
	{
		if ( !_isRecording )
			return;
		
		_recordingTimoutCountdown -= Time.deltaTime;

		// Clearing the flag first makes a later stop event return early instead of stopping Replay
		// a second time.
		if ( _recordingTimoutCountdown <= 0 )
		{
			_isRecording = false;
			Replay.StopRecording();
		}
	}

	private void OnDestroy()
	{
		_onStartRecording.RemoveAction( this, OnStartRecording );
		_onStopRecording.RemoveAction( this, OnStopRecording );
	}

	private void OnStartRecording( Object sender )
	{
		Debug.Log( "[SnapshotVideoTaker] Start recording video." );

		Camera snapshotCamera = _sourceCamera ? _sourceCamera : Camera.main;
		
		Replay.StartRecording( snapshotCamera,
			_videoConfiguration.GetConfiguration( snapshotCamera ),
			OnReplayRecordingFinished,
			snapshotCamera.GetComponent<AudioListener>() );

		_isRecording = true;
		_recordingTimoutCountdown = _recordingTimeout;
	}

	private void OnStopRecording( Object sender )
	{
		// Without this guard, a stop event after a timeout would call StopRecording again.
		if ( !_isRecording )
			return;
		_isRecording = false;
		Replay.StopRecording();
	}

	private void OnReplayRecordingFinished( string path )
	{
		Debug.Log( "[SnapshotVideoTaker] Stop recording video: " + path );
		
		// Re-raising the stop event tells other listeners that recording ended, even after a
		// timeout; this component's own handler returns early because _isRecording is already
		// false.
		_onStopRecording.Raise( this );
		// The path sent here is the same file that the gallery callback deletes, so listeners hear
		// of it before the gallery save.
		_raiseVideoRecorded.Raise( this, new SnapshotVideoData { VideoPath = path } );

		string videoName = Path.GetFileName(path);
		NativeGallery.SaveVideoToGallery(path, "Summer Camp Island", videoName,
			delegate(string error)
			{
				if ( File.Exists( path ) )
					File.Delete( path );
				
				if( error != null )
					Debug.LogError( error );
			});
	}

	[System.Serializable]
	public class VideoConfiguration
	{
		public int maxWidth  = 1280;
		public int maxHeight = 720;
		
		public int maxFramerate      = 30;
		public int bitrate           = 5909759;
		public int keyframeInterval  = 3;

		/// <summary>
		/// Example: 1920x1080 with a 1.78 aspect exceeds the width, so x = 1280 and y =
		/// floor(1280/1.78) = 720. That is not over 720, so the result is 1280x720.
		/// </summary>
		public Configuration GetConfiguration( Camera recordingCamera )
		{
			Vector2Int frameSize = new Vector2Int( Screen.width, Screen.height );

			if ( Screen.width  > maxWidth ||
			     Screen.height > maxHeight )
			{
				float aspect = recordingCamera.aspect;
				
				if ( frameSize.x > maxWidth )
				{
					frameSize.x = Mathf.Min( frameSize.x, maxWidth );
					frameSize.y = Mathf.FloorToInt( frameSize.x / aspect );
				}
				
				if ( frameSize.y > maxHeight )
				{
					frameSize.y = Mathf.Min( frameSize.y, maxHeight );
					// A second clamp for tall frames, where fitting the width still leaves the
					// height too large.
					frameSize.x = Mathf.FloorToInt( frameSize.y * aspect );
				}
			}
			
			return new Configuration(
				frameSize.x,
				frameSize.y,
				Mathf.Min( Application.targetFrameRate, maxFramerate ),
				bitrate,
				keyframeInterval );
		}
	}
}
