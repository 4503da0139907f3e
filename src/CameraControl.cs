/*
 * Drives an orthographic camera that pans with touch drags and zooms with pinches, keeping the
 * view inside the level bounds from LevelManager. Start registers each serialized LevelCamEvent as
 * a callback on its spawn subwave. When a callback fires, the camera lerps to the event's framing,
 * plays the event's clip under a custom Time.timeScale, then lerps back; inCameraEvt blocks input
 * and shake tracking meanwhile. Feature lets other code lerp to a framing, cutting off any running
 * event. Shake plays a clip on ShakeDummy, whose local offset is added to the camera's resting
 * position.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
internal class LevelCamEvent
{
	/// <summary>
	/// Indices into SpawnManager.Instance.Waves, then PathWaves, then SubWaves, naming the subwave
	/// whose callback starts this event.
	/// </summary>
	public int wave = -1;
	public int path = -1;
	public int subwave = -1;
	/// <summary>
	/// Duration in seconds of both the lerp to startPosition and the lerp back to the pre-event
	/// framing.
	/// </summary>
	public float moveInTime; // activate camera feature
	public float moveBackTime; // activate camera feature
	/// <summary>
	/// LerpCamera only changes zoom when this is above 0, so 0 keeps the current size.
	/// </summary>
	public float startSize; // activate camera feature
	public Vector3 startPosition = Vector3.zero;  // activate camera feature
	public AnimationClip anim;
}

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(Animation))]
public class CameraControl : MonoBehaviour
{	
	public Transform ShakeDummy;
	public static CameraControl Instance;
	
	#region Camera Feature Changes
	[SerializeField] private LevelCamEvent[] events;
	[SerializeField] private float minSize = 3.0f;  //minimum size of zoom
	/// <summary>
	/// Written to Time.timeScale every frame while an event clip plays, and reset to 1 after each
	/// event.
	/// </summary>
	[SerializeField] private float timeScale = 1.0f;
	private bool inCameraEvt = false;
	private float origTimeScale = 1.0f;
	private Vector3 initLocalPos;
	private float initOrthographicSize;
	/// <summary>
	/// Converts TouchInput.ScaleDelta into a change of orthographic size.
	/// </summary>
	private float scaleVel = 0.0175f;	
	#endregion
	
	#region Camera Shaking
	/// <summary>
	/// Resting position recorded on frames without shake, so the shake offset is added to a fixed
	/// base instead of accumulating.
	/// </summary>
	private Vector3 noShakePos = Vector3.zero;
	public void Shake(string name)
	{
		if ( ShakeDummy == null )
		{
			OutLog.Instance.LogError("Shake dummy haven't assigned.");
			return;
		}
		
		// An empty name plays the dummy's default clip.
		if ( name == string.Empty )
			ShakeDummy.animation.Play();
		else
			ShakeDummy.animation.Play( name );
	}
	#endregion
	
	#region Feature Functions
	public void ReSetFeature()
	{
		transform.localPosition = initLocalPos;
		camera.orthographicSize = initOrthographicSize;
		// Clamps the stored start position to the level bounds for the initial zoom.
		transform.localPosition = ResticCameraPos( initLocalPos, initOrthographicSize );
	}
	
	public void Feature( Vector3 pos, float size, float time )
	{
		// Halts any LerpCamera or CameraEvent coroutine so two lerps never fight over the
		// transform.
		StopAllCoroutines();
		// A camera event cut off here must not leave input locked or its clip playing.
		if ( inCameraEvt )
		{
			animation.Stop();
			timeScale = 1.0f;
			inCameraEvt = false;
		}
		// The target is clamped first, so the lerp ends inside the level bounds.
		StartCoroutine( LerpCamera( ResticCameraPos( pos, size ), size, time ) );
	}
	#endregion
	
	void Start()
	{
		Instance = this;
		
		if ( animation == null )
		{
			OutLog.Instance.LogError( "Need animation component on IsoCamera!" );
			return;
		}
		
		// Clears the clips and adds each event's clip under its own name, so CameraEvent can play
		// it by evt.anim.name.
		foreach( AnimationState state in animation )
            animation.RemoveClip( state.name );
		
		foreach( LevelCamEvent evt in events )
			animation.AddClip( evt.anim, evt.anim.name );
		
		initLocalPos = transform.localPosition;
		initOrthographicSize = camera.orthographicSize;
		
		for( int i = 0 ; i < events.Length ; i++)
		{
			LevelCamEvent evt = events[i];
			// The event's array index is the callback argument; OnCameraEventStart unboxes it to
			// select the event.
			SpawnManager.Instance.Waves[evt.wave].PathWaves[evt.path].SubWaves[evt.subwave].Callbacks.Add( i, OnCameraEventStart );
		}
		
		transform.localPosition = ResticCameraPos( initLocalPos, initOrthographicSize );
	}
	
	void Update()
	{
		// During a camera event or a game pause there is no input and no shake tracking.
		if ( inCameraEvt || GameManager.Instance.Paused )
			return;
		
		if ( ShakeDummy != null && ShakeDummy.animation.isPlaying )
			transform.position = noShakePos + ShakeDummy.localPosition;
		else
			noShakePos = transform.position;
		
		if ( TouchInput.Dragging )
			Move( TouchInput.DragDelta.x, TouchInput.DragDelta.y );
		if ( TouchInput.Scaling )
			Scale( TouchInput.ScaleDelta * scaleVel );
	}
	
	#region Camera Control
	void Scale( float scaleDelta)
	{
		//compute max allowed orthographicSize where width&height of camera will still inside level.
		
		float orthographicSize = 0.0f;  //max allowed orthographicSize
		
		// Compares screen and level aspect to find the largest size that fits. With a 16:9 screen
		// and a 20x15 level, the screen is wider, so the maximum is (9/16)*10 = 5.625, whose
		// half-width 5.625*16/9 = 10 equals the level's half-width.
		if ( (Screen.width/(float)Screen.height) > (LevelManager.Instance.LevelWidth/LevelManager.Instance.LevelHeight))
		{
			//camera width > camera height
			orthographicSize = ((Screen.height/(float)Screen.width) * (LevelManager.Instance.LevelWidth*0.5f));
		}
		else
		{
			//camera height > camera width
		 	orthographicSize = (LevelManager.Instance.LevelHeight*0.5f);	
		}
		
		
		float size = camera.orthographicSize + scaleDelta;
		size = Mathf.Clamp( size, minSize, orthographicSize );
        // A larger size narrows the allowed centre range, so the position is re-clamped for the
        // new size.
        transform.localPosition = ResticCameraPos(transform.localPosition, size);            
		camera.orthographicSize = size;
	}
	   
    void Move(float x, float y)
    {
		Vector3 pos = camera.transform.localPosition;
		float ppu = PixelsPerUnit();
		// Converts drag pixels to world units: a 1080-pixel-high screen at size 5 gives 108 pixels
		// per unit, so a 216-pixel drag moves 2 units.
		pos += new Vector3(x/ppu, y/ppu, 0);
        camera.transform.localPosition = ResticCameraPos(pos, camera.orthographicSize);
    }
    
    float PixelsPerUnit()
    {
        return (Screen.height/(camera.orthographicSize * 2));
    }
    
    Vector3 ResticCameraPos(Vector3 camPos, float camSize)
    {
        // Half the view width; each axis may range over ± (half level extent − half view extent).
        // With level width 20, size 5 and aspect 1.6, x is clamped to [−2, 2].
        float size = camSize * (Screen.width/(float)Screen.height);
        float levelXmax = LevelManager.Instance.LevelWidth*0.5f - size;    
        float levelXmin = (levelXmax * -1);
        float levelYmax = LevelManager.Instance.LevelHeight*0.5f - camSize;
        float levelYmin = (levelYmax * -1);
        
        camPos.x = Mathf.Clamp( camPos.x, levelXmin, levelXmax );
        camPos.y = Mathf.Clamp( camPos.y, levelYmin, levelYmax );
        return camPos;
    }
	#endregion
	
	#region Camera Feature Changes
	private void OnCameraEventStart( object index )
	{		
		StartCoroutine( CameraEvent( (int)index ) );
	}
	
	IEnumerator CameraEvent( int index )
	{
		LevelCamEvent evt = events[index];
		inCameraEvt = true;
		
		Vector3 origPos = transform.localPosition;
		float origSize = camera.orthographicSize;
		yield return StartCoroutine( LerpCamera( evt.startPosition, evt.startSize, evt.moveInTime ) );  	      
		// Captured after the move-in and restored once the camera is back.
		origTimeScale = Time.timeScale;
		
		animation.Play( evt.anim.name );
		while ( animation.isPlaying )
		{
			Time.timeScale = timeScale;
			yield return null;
		}
		
		yield return StartCoroutine( LerpCamera( origPos, origSize, evt.moveInTime ) );
		
		Time.timeScale = origTimeScale;
		timeScale = 1.0f;
		inCameraEvt = false;
	}
	
	/// <summary>
	/// Uses t = timer/time; Lerp clamps t to 1, so the last frame lands exactly on target. A time
	/// of 0 or less leaves the camera unmoved. Time.deltaTime makes the speed follow
	/// Time.timeScale.
	/// </summary>
	IEnumerator LerpCamera( Vector3 target, float size, float time )
	{
		Vector3 origPos = transform.localPosition;
		float origSize = camera.orthographicSize;
		
		float timer = 0;
		while ( timer < time )
		{
			timer += Time.deltaTime;
			transform.localPosition = Vector3.Lerp( origPos, target, timer / time );
			if ( size > 0 )
				camera.orthographicSize = Mathf.Lerp( origSize, size, timer / time );
			yield return null;
		}
	}
	#endregion
}
