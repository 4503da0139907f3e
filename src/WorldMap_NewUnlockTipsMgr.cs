/*
 * Runs the world-map unlock popups in two steps tracked by showStep: step 0 shows the new-hero
 * dialog and step 1 the other-unlocks dialog, each closing through OnShowComplete. Start begins
 * the sequence, and OnShowComplete re-enters ShowNewUnlock after step 0. When step 1 ends, the
 * popup closes, onShowComplete runs, RewardManager's data is cleared and isShowEnd is set. After a
 * level win, chagoanim also reveals a level's path and drops its flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMap_NewUnlockTipsMgr : MonoBehaviour
{

	[SerializeField] 
	GameObject prefab_NewUnlockHeroDlg;
	
	[SerializeField] 
	GameObject prefab_NewUnlockOtherDlg;

	public voidDelegate onShowComplete;
	[HideInInspector]
	public bool isShowEnd = false;

	int showStep = 0;
	
	void Start ()
	{
		ShowNewUnlock();
	}
	
	void Update ()
	{
		
	}

	void OnShowComplete()
	{
		if (showStep == 0)
		{
			showStep++;

			PopupLayer.Instance.ClosePopupModelView();
			ShowNewUnlock();
            
		}
	
		else if (showStep == 1)
		{
			PopupLayer.Instance.ClosePopupModelView();

			if (onShowComplete != null)
				onShowComplete();

			RewardManager.Instance.ClearData();
			isShowEnd = true;
		}
        // This check runs on every call, including nested ones. StartCoroutine runs chagoanim up
        // to its first yield immediately, which sets checkwuqi to 1, so later calls skip the
        // animation while checkwuqi stays 1.
        if (PlayerPrefs.GetInt("islevelwin") == 1)
        {
            if (PlayerPrefs.GetInt("checkwuqi") == 1)
            {

            }
            else
            {
                StartCoroutine(chagoanim());
            }
           
        }
	}

    IEnumerator chagoanim()
    {
        Dictionary<int,Transform> allpath = new Dictionary<int, Transform>();
       
        PlayerPrefs.SetInt("checkwuqi", 1);
        WorldMapController worldMapController = NGUITools.FindInParents<WorldMapController>(this.gameObject);
        int index = 0;
        foreach (LevelButtonView tempLevelButtonView in worldMapController.levelsDic.Values)
        {

            index++;
        }
        // The level is looked up by key flaglevel - 1 from PlayerPrefs, and a missing key throws.
        LevelButtonView nowlevel_lev = worldMapController.levelsDic[PlayerPrefs.GetInt("flaglevel") - 1];
       
        GameObject chaGo_g = nowlevel_lev.chaGo;

        Transform paths = nowlevel_lev.pathTrans;
      
        GameObject glow_flag = null;
        GameObject glow_flag1 = null;
        GameObject fx_flag_smoke = null;
        LevelButtonView levelButtonView = chaGo_g.transform.parent.GetComponent<LevelButtonView>();
        GameObject lightParticle = levelButtonView.lightParticle;
        foreach (Transform child in chaGo_g.transform)
        {

            if (child.gameObject.name == "Glow_Flag")
            {
                
                glow_flag = child.gameObject;
                child.gameObject.SetActive(false);
            }
           else  if (child.gameObject.name == "Glow_Flag1")
            {

                glow_flag1 = child.gameObject;
                child.gameObject.SetActive(false);
            }
           else if (child.gameObject.name == "Fx_flag_smoke")
           {
               fx_flag_smoke = child.gameObject;
           }
        }
        // Path children must be named by the integers 1..N with no gaps or duplicates. int.Parse
        // rejects other names, Add rejects duplicates, and allpath[i] fails on a gap.
        foreach (Transform pathchild in paths)
        {
            allpath.Add(int.Parse(pathchild.name), pathchild);
        }
        if (allpath.Count > 0)
        {
            // Segments appear in name order, one every 0.5 s; with children 1, 2 and 3, the path
            // takes 1.5 s before the flag drops.
            for (int i = 1; i <= allpath.Count; i++)
            {
                
                var path_i = allpath[i];
                path_i.gameObject.SetActive(true);
                TweenAlpha pathaphla_ta = path_i.gameObject.GetComponent<TweenAlpha>();
                pathaphla_ta.from = 0;
                pathaphla_ta.duration = 0.5f;
                TweenScale pathscale_ts = path_i.gameObject.GetComponent<TweenScale>();
                pathscale_ts.from = new Vector3(5, 5, 1);
                pathscale_ts.to = new Vector3(1.2f, 1.2f, 1);

                pathscale_ts.duration = 0.5f;
                
                pathaphla_ta.enabled = true;
                pathscale_ts.enabled = true;
             
                yield return new WaitForSeconds(0.5f);
            }
          

        }
        // The flag then tweens from (0,400,0) to the origin over 0.3 s. After that come the light
        // particle if enabled, the smoke burst, and, 1.3 s later, the two glows hidden earlier.
        chaGo_g.transform.position = new Vector3(0, 0, 0);
        TweenPosition chaGotwp = chaGo_g.AddComponent<TweenPosition>();
        chaGotwp.from = new Vector3(0,400,0);
        chaGotwp.to = new Vector3(0, 0, 0);
        chaGotwp.style = UITweener.Style.Once;
        chaGotwp.duration = 0.3f;
        chaGotwp.ResetToBeginning();
        yield return new WaitForSeconds(0.3f);
        if (levelButtonView.isPlaylightParticle)
        {
            lightParticle.SetActive(true);
            lightParticle.particleSystem.Play();
        }
        
        fx_flag_smoke.SetActive(true);
        fx_flag_smoke.transform.position = chaGo_g.transform.position;
        OutLog.Instance.Log("------------进入chagoanim --------------------- 50");
        fx_flag_smoke.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1.3f);
        glow_flag.SetActive(true);
        glow_flag1.SetActive(true);
    }
   
	public bool ShowNewUnlock(voidDelegate closeRecv = null)
	{
		// When IsEmpty(0) is true, the sequence ends at once: isShowEnd is set, and false tells
		// the caller nothing was shown.
		RewardManager.Instance.ClearUnmatchedAlly();
		if (RewardManager.Instance.IsEmpty(0))
		{
			isShowEnd = true;
			return false;
		}
		else
		{
			// The two ifs are not chained, so when the hero step is skipped, showStep becomes 1
			// and the same call continues to the other-unlocks step.
			if (showStep == 0)
			{
				if (RewardManager.Instance.IsEmpty(1))
				{
					showStep++;
				}
				else
				{
					GameObject prefIns = Instantiate(prefab_NewUnlockHeroDlg) as GameObject;
					PopupLayer.Instance.PopupModelView(null, prefIns.transform, true);
					WorldMap_NewHeroDlg csHeroDlg = prefIns.GetComponent<WorldMap_NewHeroDlg>();
					csHeroDlg.ShowHero(RewardManager.Instance.newHeroIDs[0], OnShowComplete);
				}
			}

			if (showStep == 1)
			{
				if (RewardManager.Instance.IsEmpty(2))
				{
					// With nothing for step 1, OnShowComplete is called directly and finishes the
					// sequence.
					OnShowComplete();
				}
				else
				{
					GameObject prefIns = Instantiate(prefab_NewUnlockOtherDlg) as GameObject;
					PopupLayer.Instance.PopupModelView(null, prefIns.transform, true);
					NewUnlockDialogController csUnlockOther = prefIns.GetComponent<NewUnlockDialogController>();
					csUnlockOther.onShowEnd = OnShowComplete;
					csUnlockOther.StartShowUnlockItems();

					// closeRecv is stored only when the other-unlocks dialog opens; OnShowComplete
					// calls it at the end.
					onShowComplete = closeRecv;
				}
			}
			return true;
		}
	}
}
