/*
 * Drives one level button on the world map. It locks or unlocks the button from the unlock lists
 * in LevelConfigTable and toggles the path objects leading to it. Once the level's NormalMode0
 * data has a star, it shows the level icon and a star counter. When the level is unlocked but not
 * yet starred, it shows chaGo. Depending on PlayerPrefs values and
 * SectionUnLockDialogController.sectionUnlockState, it may also play a coroutine that fades in the
 * path pieces, drops chaGo into place and starts its effects. UnlockLevel reads levelConfig, so it
 * depends on InitLevelButtons having stored it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelButtonView : MonoBehaviour 
{
    public int levelID;
    public UISprite levelIcon;
    
    LevelConfig levelConfig;
    
    bool isLinked = false;
    
    public GameObject cloudGo;
    public GameObject chaGo;
    
    public Transform pathTrans;
    
    public GameObject lightParticle;
    
    /// <summary>
    /// When true, the coroutine also activates and plays lightParticle after chaGo lands.
    /// </summary>
    public bool isPlaylightParticle =false;

	
	/// <summary>
	/// Last visibility applied to pathTrans. Start reapplies it, so a value set by InitLevelButtons
	/// before Start is kept.
	/// </summary>
	private bool pathtransBool=false;

    // Use this for initialization
    void Start()
    {
        LinkWidget();
		pathTransVis(pathtransBool);
    }
    
	/// <summary>
	/// Stores the value so Start can reapply it, and does nothing to the object when pathTrans is
	/// missing.
	/// </summary>
	void pathTransVis(bool vis)
	{
		this.pathtransBool=vis;
		if(this.pathTrans != null)
		{
		this.pathTrans.gameObject.SetActive(this.pathtransBool);
		}
		
	}
	
    // Update is called once per frame
    void Update()
    {
		
    }

    public int GetLevelID()
    {
        return this.levelID;
    }

    public LevelConfig GetLevelConfig()
    {
        return this.levelConfig;
    }
    
    LevelConfigTable levelConfigTable = null;
    
    /// <summary>
    /// The star counter is created the first time it is needed and reused on later InitLevelButtons
    /// calls, so only one is attached.
    /// </summary>
    WorldMap_LeveStars csLevelStars = null;
    
    public void InitLevelButtons(LevelConfig levelConfig, int maxUnlockMapLevel)
    {
        this.levelConfig = levelConfig;
        if (levelID == 1)
        {
        }
        
		
		pathTransVis(false);
		
        // A level in the unlock list is unlocked except in one case, which locks it. That case
        // needs three things at once: the level is maxUnlockMapLevel, fewer than 6 sections are
        // unlocked, and the level equals startLevelsInEachSection at index hasUnlockedSection.
        // Example: with hasUnlockedSection 2, a level equal to entry 2 that is also the highest
        // unlocked level stays locked.
        if (LevelConfigTable.unlockLevelsList.Contains(levelConfig.levelID))
        {
            if (levelConfig.levelID == maxUnlockMapLevel
                && LevelConfigTable.hasUnlockedSection < 6
                && levelConfig.levelID == LevelConfigTable.startLevelsInEachSection[LevelConfigTable.hasUnlockedSection])
            {
                bool isFinish = false;
                foreach (var item in LevelConfigTable.startLevelsInEachSection)
                {
                    if (item == levelConfig.levelID)
                    {
                        isFinish = true;
                        break;
                    }
                }
                if (isFinish)
                    LockLevel();
                else
                    UnlockLevel();
            }
            else
            {
                UnlockLevel();
            }

        }
        else
        {
            LockLevel();
        }


        // Only a level with at least one star in NormalMode0 gets its world-map icon and star
        // counter. The icon's atlas is loaded from Resources by name.
        if (levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode0) && levelConfig.levelDataDic[LevelModelType.NormalMode0].star > 0)
        {
            levelIcon.atlas = Resources.Load(Const.AtlasPath + levelConfig.wmIconAtlas, typeof(UIAtlas)) as UIAtlas;
            levelIcon.spriteName = levelConfig.wmIcon;
            
            
            if (csLevelStars == null)
            {
                GameObject objLevelStars = Resources.Load(Const.LevelStarPathName, typeof(GameObject)) as GameObject;
                
                Transform trans = (Instantiate(objLevelStars) as GameObject).transform;
                
                trans.parent = this.transform;
                trans.localScale = Vector3.one;
                trans.localPosition = new Vector3(0, 0, -15);
                
                csLevelStars = trans.GetComponent<WorldMap_LeveStars>();
            }
            
            int starNum = 0;
            
            levelConfigTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
            // The counter shows GetKeyQuantityByLevelID for this level, not the star field tested
            // above.
            starNum = levelConfigTable.GetKeyQuantityByLevelID(levelConfig.levelID);
            csLevelStars.SetStarNum(starNum);
        }

    }

    public void UnlockLevel()
    {
        // Re-enabling the collider lets the button receive clicks again after LockLevel turned it
        // off.
        GetComponent<BoxCollider>().enabled = true;
		pathTransVis(false);
        if (levelID == 1)
        {
        }

        levelIcon.enabled = true;
        // A starred level shows its icon and path and hides chaGo. An unstarred level hides the
        // icon, shows chaGo and path, and stores flaglevel as levelID + 1.
        if (levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode0) && levelConfig.levelDataDic[LevelModelType.NormalMode0].star > 0)
        {
            levelIcon.enabled = true;
            levelIcon.spriteName = levelConfig.wmIcon;
            Debug.Log(levelConfig.levelID + levelConfig.wmIcon);
            chaGo.SetActive(false);
	
			pathTransVis(true);
        }
        else
        {
            levelIcon.enabled = false;
            Debug.Log(levelConfig.levelID + Const.WorldMapUnidentifyName);
            // flaglevel is compared below with nowplayedlevel + 1, so that part passes when
            // nowplayedlevel equals this level's ID. Example: levelID 5 stores 6, and
            // nowplayedlevel 5 gives 6.
            PlayerPrefs.SetInt("flaglevel", levelConfig.levelID + 1);
            chaGo.SetActive(true);
			
			pathTransVis(true);
            
            // && binds tighter than ||, so sectionUnlockState alone is enough to enter. Otherwise
            // the played-level match, islevelwin 1 and checkwuqi 0 must all hold.
            if (PlayerPrefs.GetInt("nowplayedlevel") + 1 == PlayerPrefs.GetInt("flaglevel")
                && PlayerPrefs.GetInt("islevelwin") == 1
                && PlayerPrefs.GetInt("checkwuqi") == 0
                || SectionUnLockDialogController.sectionUnlockState)
            {
                
                // Path pieces are hidden first so the coroutine can reveal them one at a time.
                foreach (Transform childpath in pathTrans)
                {
                    childpath.gameObject.SetActive(false);
                }
                // The animation runs only when RewardManager reports IsEmpty(0). chaGo is moved
                // 1200 units up in both branches, and only the animation brings it back down.
                if (RewardManager.Instance.IsEmpty(0))
                {

                    chaGo.transform.localPosition = new Vector3(0, 1200, 0);
                    
                    // Once cleared, a later UnlockLevel call needs the PlayerPrefs condition to
                    // animate again.
                    SectionUnLockDialogController.sectionUnlockState = false;
                    StartCoroutine(chagoanim());
                    
                }
                else
                {
                    chaGo.transform.localPosition = new Vector3(0, 1200, 0);
                }
            }
            
            
        }
        
    }
    
    /// <summary>
    /// Sets checkwuqi to 1, so UnlockLevel's PlayerPrefs test fails afterwards and only
    /// sectionUnlockState can pass that check again. Then reveals each path piece with a 0.5 s fade
    /// and shrink, tweens chaGo down, plays the particles, and after 1.2 s shows both glows.
    /// </summary>
    IEnumerator chagoanim()
    {
        
        PlayerPrefs.SetInt("checkwuqi", 1);
        GameObject chaGo_g = chaGo;
        Transform paths = pathTrans;
        GameObject glow_flag = null;
        GameObject glow_flag1 = null;
        GameObject fx_flag_smoke = null;
        // Children are matched by exact name. The two glow objects are hidden here and shown only
        // at the end of the sequence.
        foreach (Transform child in chaGo_g.transform)
        {
            if (child.gameObject.name == "Glow_Flag")
            {
                glow_flag = child.gameObject;
                child.gameObject.SetActive(false);

            }
            if (child.gameObject.name == "Glow_Flag1")
            {
                
                
                glow_flag1 = child.gameObject;
                child.gameObject.SetActive(false);
            }
            if (child.gameObject.name == "Fx_flag_smoke")
            {
                fx_flag_smoke = child.gameObject;
            }
            
        }
        foreach (Transform pathchild in paths)
        {
            pathchild.gameObject.SetActive(false);
        }
        // Each piece waits 0.5 s, so n pieces take n × 0.5 s before chaGo moves; for example, 4
        // pieces take 2 s.
        foreach (Transform pathchild in paths)
        {
            pathchild.gameObject.SetActive(true);//新播放动画的path
            // Each piece is expected to carry TweenAlpha and TweenScale. Enabling them plays from
            // the values set here: alpha from 0, and scale from 5 down to 1.2 over 0.5 s.
            TweenAlpha pathaphla_ta = pathchild.gameObject.GetComponent<TweenAlpha>();
            pathaphla_ta.from = 0f;
            pathaphla_ta.duration = 0.5f;
            
            TweenScale pathscale_ts = pathchild.gameObject.GetComponent<TweenScale>();
            pathscale_ts.from = new Vector3(5f, 5f, 1f);
            pathscale_ts.to = new Vector3(1.2f, 1.2f, 1f);
            pathscale_ts.duration = 0.5f;
            
            pathaphla_ta.enabled = true;
            pathscale_ts.enabled = true;
            
            yield return new WaitForSeconds(0.5f);
        }
        chaGo_g.transform.position = new Vector3(0, 0, 0);
        
        // A new TweenPosition is added on each run. After ResetToBeginning it moves chaGo from
        // local y 400 to 0 over 0.3 s.
        TweenPosition chaGotwp = chaGo_g.AddComponent<TweenPosition>();
        chaGotwp.from = new Vector3(0f, 400f, 0f);
        chaGotwp.to = new Vector3(0f, 0f, 0);
        chaGotwp.style = UITweener.Style.Once;
        chaGotwp.duration = 0.3f;
        chaGotwp.ResetToBeginning();
        
        yield return new WaitForSeconds(0.3f);

        if (this.isPlaylightParticle)
        {
            lightParticle.SetActive(true);
            lightParticle.particleSystem.Play();
        }

        fx_flag_smoke.SetActive(true);
        fx_flag_smoke.GetComponent<ParticleSystem>().Play();
        // The glows appear 1.2 s after the smoke starts.
        yield return new WaitForSeconds(1.2f);
        glow_flag.SetActive(true);
        glow_flag1.SetActive(true);
        
    }
    
    /// <summary>
    /// Turns off clicks and hides the icon and chaGo; path visibility is left as it was.
    /// </summary>
    public void LockLevel()
    {
        GetComponent<BoxCollider>().enabled = false;
        levelIcon.enabled = false;
        chaGo.SetActive(false);
    }

    /// <summary>
    /// Falls back to a direct child named path when none is assigned in the inspector.
    /// </summary>
    void LinkWidget()
    {
        if (isLinked == true)
            return;

        if (pathTrans == null)
        {
            pathTrans = this.transform.FindChild("path");
        }
        
        isLinked = false;
    }
    
    
    
}
