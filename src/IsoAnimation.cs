/*
 * Wraps either a legacy Animation or a tk2dSpriteAnimator, both set by other code, preferring the
 * 3D one. Play records the name, treats "pause" as a unit pause and resumes on any other name.
 * mUnitPause keeps unit pauses apart from the game pause that Update mirrors. While idle, an
 * "idle_1" clip is slipped in every 8–11 seconds.
 */
using UnityEngine;

public class IsoAnimation : MonoBehaviour
{
	[System.NonSerialized] public Animation animation3d;
	[System.NonSerialized] public tk2dSpriteAnimator animation2d;
    public bool IgnoreGamePause;
	
	private AnimationState specialIdle;
	private float specialIdleTime;
	private string lastPlayedAnim = string.Empty;
	private bool mUnitPause;
	
	private bool _ff = false;
	
	public void Play()
	{
		if ( animation3d != null )
			animation3d.Play();
		else if ( animation2d != null )
			animation2d.Play();
	}
	
	public void Play( string name, bool ff = false)
	{	
		lastPlayedAnim = name;
		
		// Once set by any call, _ff stays true and every later Play logs its name.
		if( !_ff )
		{		
			if( ff )
			{
				_ff = ff;
			}
		}
		
		if ( _ff )
		{
			OutLog.Instance.LogError("Play=" + name);
		}
		
		// "pause" is not a clip name: it pauses the animator, while any other name first resumes a
		// paused one.
		bool isTryingToPause = name == "pause";
        if (!isTryingToPause && IsPaused())
            UnPause(true);
        else if (isTryingToPause && !IsPaused())
            Pause(true);
		
		if ( IsPaused() )
			return;
		
		if ( name != "idle" && specialIdle != null )
			RandomSpecialIdleTime(true);  
		
		if ( animation3d != null )
		{
			string name1 = name;
			// A missing "stunned" clip falls back to "idle"; the 2D branch gets no such fallback.
			if (animation3d[name] == null && name == "stunned")
                name1 = "idle";

			if ( animation3d[name1] == null )
			{
				Debug.LogError( animation3d.gameObject.name + " don't have animation " + name1, animation3d.gameObject );
				return;
			}
			
			// Looping states crossfade, and all other clips cut in at once.
			if ( name1 == "idle" || name1 == "walk" || name1 == "eat" )
				animation3d.CrossFade(name1);
			else
				animation3d.Play( name1 );
		}
		else if ( animation2d != null )
		{
			animation2d.Play( name );
		}
	}
	
	/// <summary>
	/// Compares only the last requested name, "pause" included, not actual playback.
	/// </summary>
	public bool IsPlaying(string name)
	{
		return (name == lastPlayedAnim);	
	}
	
	void Start()
	{
		if ( animation3d != null )
		{
			specialIdle = animation3d["idle_1"];
			if ( animation3d != null && specialIdle != null)
				RandomSpecialIdleTime(true);
		}
	}
	
	void Update()
	{
        if (IgnoreGamePause)
            return;

        // A unit pause takes priority: the game pause is neither mirrored nor lifted while
        // mUnitPause is set.
        if (!mUnitPause && !GameManager.Instance.Paused && IsPaused())
            UnPause(false);
        else if (!mUnitPause && GameManager.Instance.Paused && !IsPaused())
            Pause(false);

		if ( specialIdle != null && lastPlayedAnim == "idle" && animation3d != null )
		{
			if ( animation3d.IsPlaying("idle") )
			{
				// The idle state's time keeps growing across loops, so the next threshold is set
				// relative to it.
				if ( animation3d["idle"].time > specialIdleTime )
				{
					animation3d.Play(specialIdle.name);
					RandomSpecialIdleTime(false);
				}
			}
			else if ( ! animation3d.IsPlaying(specialIdle.name) )
			{
				animation3d.Play("idle");
			}
		}
	}
	
	void RandomSpecialIdleTime(bool reset)
	{
		if (reset)
			specialIdleTime = Random.Range(8, 12);
		else
			specialIdleTime = animation3d["idle"].time + Random.Range(8, 12);
	}
	
	void Pause(bool isByUnit)
	{
        if (isByUnit)
            mUnitPause = true;  

		if ( animation3d != null )
		{
			foreach (AnimationState state in animation3d)
				state.speed = 0;
		}
		else if (animation2d != null)
        {
            animation2d.Pause();
        }
    }
	
	void UnPause(bool isByUnit)
	{
        if (isByUnit)
            mUnitPause = false;

		if ( animation3d != null )
		{
			foreach (AnimationState state in animation3d)
				state.speed = 1;
		}
		else if (animation2d != null)
        {                        
			animation2d.Play();
        }
    }
	
	bool IsPaused()
	{
        if (animation3d != null)
        {
			// A single stopped state is enough to count the whole animator as paused.
			foreach (AnimationState state in animation3d)
				if (state.speed == 0)
					return true;				
		}
		
		if (animation2d != null)
        {
            return animation2d.Paused;
        }
		
		return false;
	}
}
