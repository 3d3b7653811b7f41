/*
 * Takes a photo of the game view when a game event fires and saves it to the device gallery. The
 * chosen camera, or Camera.main, is rendered at screen size into an offscreen texture. A centered
 * square is cropped from it, scaled to a fixed size and written as a JPEG thumbnail to persistent
 * storage. The full image is written in a later deferred step, handed to NativeGallery, and its
 * local file is deleted in the gallery callback. A second deferred step raises an event carrying
 * only the thumbnail path. Both file names share one timestamp, so a thumbnail can be matched to
 * its photo.
 */
using System;
using System.IO;
using UnityEngine;

public class SnapshotPictureTaker : MonoBehaviour
{
	[Header( "Camera Setup (None = Camera.main)" )]
	[SerializeField]
	private Camera _sourceCamera;

	[Header( "Event to listen to" )]
	[SerializeField]
	private GameEvent _onTakeSnapshot;

	[Header( "Events raised" )]
	[SerializeField]
	private GameEventSnapshot _raiseSnapshotTaken;

	[Header( "Image save settings" )]
	[SerializeField]
	private string _snapshotFilename = "Snapshot{0}.jpg";

	[SerializeField]
	private string _thumbnailFilename = "Thumbnail{0}.jpg";

	/// <summary>
	/// Edge length in pixels of the square thumbnail after scaling.
	/// </summary>
	[SerializeField]
	private int _thumbnailSize = 400;

	/// <summary>
	/// Passed to EncodeToJPG for both the thumbnail and the full image; Unity expects 1 to 100.
	/// </summary>
	[SerializeField]
	private int _jpgQuality = 90;

	private void Start()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed taker never receives the event.
		_onTakeSnapshot.AddAction( this, OnTakeSnapshot );
	}

	private void OnDestroy()
	{
		_onTakeSnapshot.RemoveAction( this, OnTakeSnapshot );
	}

	private void OnTakeSnapshot( UnityEngine.Object sender )
	{
		AsyncRunner.DelayFrames( () =>
		{
			// Unity's object bool test treats a missing or destroyed camera as false, so either
			// case falls back to Camera.main.
			Camera snapshotCamera = _sourceCamera ? _sourceCamera : Camera.main;

			// Millisecond precision keeps two snapshots taken within the same second from
			// overwriting each other's files.
			string dateText = DateTime.Now.ToString( "yyyyMMddHHmmssfff" );

			SnapshotData data = TakeAndSaveSnapshot( string.Format(
					_snapshotFilename,
					dateText ),
				string.Format(
					_thumbnailFilename,
					dateText ),
				_thumbnailSize,
				_jpgQuality,
				snapshotCamera );

			// Deferred after the capture step; listeners get only the thumbnail path, because the
			// full image goes to the gallery.
			AsyncRunner.DelayFrames( () => { _raiseSnapshotTaken.Raise( this, data ); }, 2 );
		}, 1 );
	}

	private static string GetSnapshotFolder()
	{
		return Application.persistentDataPath;
	}

	private static SnapshotData TakeAndSaveSnapshot( string snaphotFilename,
		string                                              thumbnailFilename,
		int                                                 thumbnailSize,
		int                                                 quality,
		Camera                                              camera )
	{
		return TakeAndSaveSnapshot( snaphotFilename,
			thumbnailFilename,
			thumbnailSize,
			quality,
			camera,
			Screen.width,
			Screen.height );
	}

	private static SnapshotData TakeAndSaveSnapshot( string snaphotFilename,
		string                                              thumbnailFilename,
		int                                                 thumbnailSize,
		int                                                 quality,
		Camera                                              camera,
		int                                                 width,
		int                                                 height )
	{
		Texture2D snapshot = TakeCameraSnapshot( camera,
			width,
			height );

		Texture2D thumbnail = CreateThumbnail( snapshot,
			thumbnailSize );

		// The thumbnail is written now, so its file exists by the time the returned data is used.
		string thumbnailPath = SaveImageToSnapshotFolder( thumbnail,
			thumbnailFilename,
			quality );
		Destroy( thumbnail );

		// Encoding and writing the full-size image is deferred, so this method returns before that
		// file exists.
		AsyncRunner.DelayFrames( () =>
		{
			string snapshotPath = SaveImageToSnapshotFolder( snapshot,
				snaphotFilename,
				quality );
			Destroy( snapshot );
			NativeGallery.SaveImageToGallery( snapshotPath, "Summer Camp Island", snaphotFilename, delegate( string error )
			{
				// The local copy is deleted whether the gallery save succeeded or failed.
				if ( File.Exists( snapshotPath ) )
					File.Delete( snapshotPath );

				if ( error != null )
					Debug.LogError( error );
			} );
		}, 1 );
		
		SnapshotData data = new SnapshotData { ThumbnailPath = thumbnailPath };

		return data;
	}

	/// <summary>
	/// Crops the largest centered square and scales it. For example, from 1920x1080 it reads x from
	/// (1920-1080)/2 = 420, a 1080x1080 block, and scales that to 400x400.
	/// </summary>
	private static Texture2D CreateThumbnail( Texture2D source,
		int                                             thumbnailSize )
	{
		int imageWidth = source.width;
		int imageHeight = source.height;

		Texture2D thumbnail;
		Color[] pixels;
		if ( imageWidth >= imageHeight )
		{
			pixels = source.GetPixels( ( imageWidth - imageHeight ) / 2,
				0,
				imageHeight,
				imageHeight );
			thumbnail = new Texture2D( imageHeight,
				imageHeight );
		}
		else
		{
			// Portrait images are cropped vertically instead, offset by half the extra height.
			pixels = source.GetPixels( 0,
				( imageHeight - imageWidth ) / 2,
				imageWidth,
				imageWidth );
			thumbnail = new Texture2D( imageWidth,
				imageWidth );
		}

		thumbnail.SetPixels( pixels );
		// Apply uploads the copied pixels before the texture is passed to TextureScale.Bilinear,
		// and that same texture is returned.
		thumbnail.Apply();

		TextureScale.Bilinear( thumbnail,
			thumbnailSize,
			thumbnailSize );

		return thumbnail;
	}

	private static Texture2D TakeCameraSnapshot( Camera camera,
		int                                             width,
		int                                             height )
	{
		// 24-bit depth buffer and 2x MSAA for the one-off render; it is read back into an RGB24
		// texture with no mipmaps.
		RenderTexture screenTexture = new RenderTexture( width,
			height,
			24 );
		screenTexture.antiAliasing = 2;

		Texture2D screenShot = new Texture2D( width,
			height,
			TextureFormat.RGB24,
			false );

		// The camera targets the texture only for this render; clearing it afterwards makes the
		// camera draw to the screen again.
		camera.targetTexture = screenTexture;
		camera.Render();

		// ReadPixels copies from whichever RenderTexture is active, so this must be set before the
		// read.
		RenderTexture.active = screenTexture;
		screenShot.ReadPixels( new Rect( 0.0f,
			0.0f,
			width,
			height ),
			0,
			0 );

		//Reset values
		camera.targetTexture = null;
		RenderTexture.active = null;
		// The read has already copied the pixels into screenShot, so the render texture can be
		// freed here.
		Destroy( screenTexture );

		return screenShot;
	}

	private static string SaveImageToSnapshotFolder( Texture2D image,
		string                                                   fileName,
		int                                                      quality )
	{
		string folder = GetSnapshotFolder();
		if ( !Directory.Exists( folder ) )
			Directory.CreateDirectory( folder );

		string path = Path.Combine( folder,
			fileName );
		SaveImage( image,
			path,
			quality );
		return path;
	}

	private static void SaveImage( Texture2D image,
		string                               path,
		int                                  quality )
	{
		// WriteAllBytes replaces any existing file at the same path.
		byte[] data = image.EncodeToJPG( quality );
		File.WriteAllBytes( path,
			data );
	}
}
