/*
 * Plays sound effects and music through a fixed pool of sixteen AudioSource components, looking
 * clips up by name. setup parses a tab-separated mix table into per-clip lists of delay and volume
 * adjustments. Init loads the clip list from an asset bundle and creates the pool, and both must
 * have run before _Play can find a clip or a free source. Each pooled source carries a tag and a
 * pause flag, and the tag-based stop, pause and resume calls walk the whole pool matching on that
 * tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Only plays with an empty tag are blocked by this flag; tagged plays, including BGM, ignore
    /// it.
    /// </summary>
    public bool soundEnabled = true; // set to false to ignore all spear sound effect
    /// <summary>
    /// Blocks only plays whose tag is exactly "BGM".
    /// </summary>
    public bool bgMusicEnabled = true; // set to false to ignore all background music

    /// <summary>
    /// Filled by InitHandler; until then every slot is null, so the play and stop loops need Init
    /// to have completed.
    /// </summary>
    private AudioSource[] sources = new AudioSource[16]; // allow up to 16 sounds at simutaneously
    /// <summary>
    /// Holds the tag given to the last _Play on the same slot; a slot never used holds null, which
    /// matches no string tag, not even the empty one.
    /// </summary>
    private string[] sourceTags = new string[16];
    /// <summary>
    /// True while a slot is paused by tag; a paused AudioSource reports isPlaying as false, so this
    /// flag is what keeps _Play from reusing it.
    /// </summary>
    private bool[] sourcePauseFlags = new bool[16]; // throuth sourceTags
    /// <summary>
    /// Keyed by clip name; when two clips share a name, the first one loaded stays.
    /// </summary>
    public Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>(); //recorded audio clips

    //a dictionary
    static Dictionary<string, List<AudioAdjustment>> 
        audioAdjustDict = new Dictionary<string, List<AudioAdjustment>>();

    /// <summary>
    /// Static, so once any instance has finished InitHandler, later bundle callbacks return without
    /// building a pool.
    /// </summary>
    public static bool isInit = false;
    static AudioManager instance = null;
    static bool isSetup = false;

	/// <summary>
	/// Returns the cached instance, else the first AudioManager in the scene, else a new one on a
	/// new GameObject; only that last branch calls setup to load the mix table.
	/// </summary>
	public static AudioManager Instance
	{
		get
		{
			if (instance != null) return instance; // return exist instance

			instance = FindObjectOfType(typeof(AudioManager)) as AudioManager; // find first
			
			if (instance == null) // still null
			{
					GameObject game = new GameObject("AudioManager"); // new a game object
					// AddComponent runs Awake at once, which also assigns instance and marks the
					// object to survive scene loads.
					instance = game.AddComponent<AudioManager>();
					setup();
			}

			return instance;
		}
	}

    void Awake()
    {
        // The most recently awoken component becomes the instance; earlier ones are not destroyed
        // here.
        instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    public static void setup()
    {
        if (isSetup)
            return;

        // Set before parsing, so repeat calls return at once even if this run stops partway.
        isSetup = true;

        string path = Const.TextTableConfigPath + "SoundMix";

        // The text is read line by line with no header skipping; a line that fails to parse, such
        // as a header, is logged and skipped.
        TextAsset textAsset = (TextAsset)Resources.Load(path);
        string content = textAsset.text;
        using (StringReader sr = new StringReader(content))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                AudioAdjustment entity = new AudioAdjustment();
                try
                {
                    List<AudioAdjustment> audioAdjustList = null;
                    string[] value = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);

                    entity.id = int.Parse(value[0]);
                    entity.sourceID = value[1];
                    entity.time = int.Parse(value[2]) * 0.001f; // sec
                    entity.volume = int.Parse(value[3]) * 0.01f;// from 0 to 1

                    // Rows for the same clip are grouped in file order; a repeated id within a
                    // group is kept, but lookups return the first match.
                    if (!audioAdjustDict.TryGetValue(entity.sourceID, out audioAdjustList))
                    {
                        audioAdjustList = new List<AudioAdjustment>();
                        audioAdjustDict[entity.sourceID] = audioAdjustList;
                    }

                    audioAdjustList.Add(entity);
                }
                catch (System.Exception)
                {
                    // Only the path is logged, not the offending line, and parsing continues with
                    // the next line.
                    OutLog.Instance.LogError(path + " has exception");
                }
            }

        }
    }

    /// <summary>
    /// A zero delay makes _Play start the clip immediately from its beginning.
    /// </summary>
    public const float DefaultDelayMinSecs = 0f; 

    public const float DefaultVolue = 1f;

    /// <summary>
    /// Asynchronous: the pool and the clip dictionary exist only after the bundle callback
    /// InitHandler has run.
    /// </summary>
    public void Init()
    {
		LoadAssetBundle.Instance.LoadAssetBundleAsyncFromCache(
                        "Audio", InitHandler, null);
	}
    
    void InitHandler(AssetBundle ab)
    {
		
      Debug.LogWarning("Enter AudioManager Init()!");
      // isInit is static and clips belongs to the instance, so either guard turns a repeat
      // callback into a no-op and no second pool is added.
      if (isInit)
       return;
      
      if (clips.Count > 0)
        return;
      
      for (int i = 0; i < sources.Length; ++i)
	  {
        
        // All sources live on this GameObject, so they persist with it across scene loads.
        sources[i] = gameObject.AddComponent<AudioSource>();
        sourcePauseFlags[i] = false;
      }

      // Each clip in the bundle's SFXList is registered under its asset name, which is the key
      // that Play expects.
      SFXList sfxList = 
        (SFXList)ab.Load("SFXList", typeof(SFXList));

      // insert all entrie clips into the dictionary
      foreach (AudioClip ac in sfxList.clips)
	  {
        if (ac == null)
          OutLog.Instance.LogError("Null clip in SFXList");
        else if (clips.ContainsKey(ac.name))
          OutLog.Instance.LogError("Duplicated clip name " + ac.name);
        else
          clips.Add(ac.name, ac);
      }
      isInit = true;
    }
    
    // play a clip with associated parameters
    public void Play(AudioAdjustment adjustment, bool loop = false, string tag = "")
    {
        // A null adjustment is ignored without logging.
        if (adjustment == null)
        {
            return;
        }

        // The adjustment's sourceID is also used as the clip name, so one table row decides the
        // clip as well as its delay and volume.
        _Play(adjustment.sourceID, loop, tag, adjustment);
    }

    // play a clip with associated parameters
    public void Play(string name, bool loop = false, string tag = "", int sAdjustmentID = -1)
    {
        // With the default id -1, a row is used only if the table has one with id -1; otherwise
        // the lookup gives null and _Play falls back to zero delay and full volume.
        AudioAdjustment audioAdjustment = getAudioAdjuments(name, sAdjustmentID);
        _Play(name, loop, tag, audioAdjustment);
    }

    // play a clip with associated parameters
    void _Play(string name, 
               bool loop = false,
               string tag = "",
               AudioAdjustment adjustment = null
               )
    {
		
      // Checks run in this order: an empty name returns silently, an unknown clip is logged, then
      // the two enable flags filter by tag.
      if (name == string.Empty)
      {
        return;
      }

      if (!clips.ContainsKey(name))
      {
        OutLog.Instance.LogError("Cannot find clip " + name);
        return;
      }

	  if (!soundEnabled && tag == string.Empty)
	  {
		  return;
	  }
		  
	  if (!bgMusicEnabled && tag == "BGM")
	  {
		  return;
	  }

      // Takes the first slot that is neither playing nor paused by tag; slots are tried from 0
      // upward, so low slots are reused first.
      for (int i = 0; i < sources.Length; ++i)
	  {
        AudioSource source = sources[i];

        // find audio source that is not playing
        if (source.isPlaying)
        {
          continue;
        }


        if (sourcePauseFlags[i])
        {
          continue;
        }

        float delay = adjustment == null ? DefaultDelayMinSecs : adjustment.time;

        source.clip = clips[name];
        source.loop = loop;
        source.time = 0f;
		source.volume = adjustment == null ? DefaultVolue : adjustment.volume;
        
        // A positive time is a start offset into the clip, clamped to its length, so 0.25 starts a
        // quarter second in. A zero or negative time becomes a delay instead: a table value of
        // -500 gives -0.5, so the clip waits 0.5 s and then plays from the start.
        if (delay > 0f) // Play(time)
        {
			source.time = Mathf.Clamp(delay, 0f, source.clip.length);
            source.Play();
        }
        else //  PlayDelayed (delay)
        {
          source.PlayDelayed(Mathf.Abs(delay));
        }

        // The tag is recorded so the tag-based stop, pause and resume calls can find this slot.
        sourceTags[i] = tag;

        return;
      }

      // All sixteen slots are busy or paused, so the request is dropped.
      OutLog.Instance.LogError("Cannot find spear audio source to play " + name);
    }

     /// <summary>
     /// Returns the first row for the clip whose id equals sid, or null if the clip has no rows or
     /// none of them match.
     /// </summary>
     public AudioAdjustment getAudioAdjuments(string name, int sid)
    {
        if (audioAdjustDict.ContainsKey(name))
        {
            List<AudioAdjustment> audioAdjustList = null;
            if (audioAdjustDict.TryGetValue(name, out audioAdjustList))
            {
                return audioAdjustList.Find(x => x.id == sid);
            }
        }

        return null;
    }

    
    /// <summary>
    /// Matches the clip name on playing slots only; a slot paused by tag is not playing, so it
    /// stays paused.
    /// </summary>
    public void StopPlayByName(string name)
    {
        for (int i = 0; i < sources.Length; ++i)
		{
            AudioSource source = sources[i];
            
            if (source.isPlaying && source.clip.name == name)
            {
                source.Stop();
                sourcePauseFlags[i] = false;
            }
        }
    }

    /// <summary>
    /// Restarts only the slots that are not playing, carry the tag and were paused by
    /// PausePlayByTag; the flag is cleared so _Play may reuse the slot once it is done.
    /// </summary>
    public void ResumePlayByTag(string tag)
    {
        for (int i = 0; i < sources.Length; ++i)
        {
            AudioSource source = sources[i];
            string thisTag = sourceTags[i];
            
            if (!source.isPlaying && thisTag == tag )
            {
                if(sourcePauseFlags[i])
                {
                    source.Play();
                    sourcePauseFlags[i] = false;
                }
            }
        }
    }

    /// <summary>
    /// Stops every slot carrying the tag, whether it is playing, paused or finished, and clears its
    /// pause flag so the slot returns to the free pool.
    /// </summary>
    public void StopPlayByTag(string tag)
    {
        OutLog.Instance.Log("StopPlayByTag" + ("  tag= [")+(tag)+("]"));
        for (int i = 0; i < sources.Length; ++i)
        {
            AudioSource source = sources[i];
            string thisTag = sourceTags[i];

            if (thisTag == tag)
            {
                source.Stop();
                sourcePauseFlags[i] = false;
            }
        }
    }

    public bool HaveClip(string name)
    {
        return clips.ContainsKey(name);
    }

    /// <summary>
    /// Pauses only the playing slots with the tag and flags them, so _Play skips them until
    /// ResumePlayByTag or a stop clears the flag.
    /// </summary>
    public void PausePlayByTag(string tag)
    {
        OutLog.Instance.Log("PausePlayByTag" + ("  tag= [") + (tag) + ("]"));
        for (int i = 0; i < sources.Length; ++i)
        {
            AudioSource source = sources[i];
            string thisTag = sourceTags[i];
            
            if (source.isPlaying && thisTag == tag )
            {
                source.Pause();
                // pause by tag
                sourcePauseFlags[i] = true;
            }
        }
    }
    
}
