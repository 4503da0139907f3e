/*
 * Plays the victory sequence. StartPlay fills the score labels and marks a key or scroll already
 * owned. It sets the share button and starts DoPlay. DoPlay steps through timed tweens of the
 * mask, Monkey King, scroll, banner and flags, then plays the win particles, key, lotuses, scroll,
 * chests and pending ally dialogs. It ends by enabling the continue object. Callers set the dialog
 * flags through NeedShowAllyToSoulStoneDialog or NeedShowAllyUnlockedDialog before DoPlay reaches
 * its end, because that is where the flags are read.
 */
using UnityEngine;
using System.Collections;

public class WinDirector : MonoBehaviour 
{
    int mStep;
    public LevelUnlock_RateUs       csLevelUnlockRateUs;

	int rewardNum;
	
	[SerializeField] private GameObject	gobj_MonkeyKing;
	[SerializeField] private GameObject	gobj_VictoryScroll;
	[SerializeField] private GameObject	gobj_VictoryBanner;
	[SerializeField] private GameObject	gobj_BannerFlagL;
	[SerializeField] private GameObject	gobj_BannerFlagR;
	[SerializeField] private UISprite	sprite_BGMask;
	[SerializeField] private ParticleSystem ps_WinFX;
	[SerializeField] private UILabel	label_CurrentScore;
	[SerializeField] private UILabel	label_BestScore;
    [SerializeField] private GameObject shareButton;
	public FeedBackItemCtrl[]			rewardItems;

    [SerializeField] private WinLotusesCtrl csLotusesCtrl;
    [SerializeField] private WinKeyScrollCtrl csKeyCtrl;
	[SerializeField] private WinKeyScrollCtrl csScrollCtrl;
	[SerializeField] private WinTreasuresManager csTreasuresManager;
	[SerializeField] private ParticleSystem ps_KeySpark;
	[SerializeField] private ParticleSystem ps_ScrollSpark;

	public UIAllyToSoulStone_Manager    csWinAllyToSoulStoneMgr;
	public UIAllyUnlocked_Manager       csWinAllyUnlockedMgr;
    public Tutorial_WinUIAdjust         csTutoWinUIAdjust;
    /// <summary>
    /// Both flags are set from outside, then read and cleared once near the end of DoPlay.
    /// </summary>
    bool                                mNeedShowSoulDialog;
    bool                                mNeedShowAllyUnlocked;

    public GameObject continueObj;

	// Use this for initialization
	void Start () 
	{
        // Init starting pos
        gobj_MonkeyKing.transform.localPosition = new Vector3(0, 900, 0);
		// The banner and flags start at zero scale and the mask starts transparent, which is the
		// starting state for the tweens DoPlay enables.
		gobj_VictoryBanner.transform.localScale = Vector3.zero;
		gobj_BannerFlagL.transform.localScale = Vector3.zero;
		gobj_BannerFlagR.transform.localScale = Vector3.zero;
		sprite_BGMask.color = new Color( 0,0,0,0 );

		// Both dialogs start hidden; DoPlay shows each one only when its flag is set.
		csWinAllyToSoulStoneMgr.ShowDialog( false );
		csWinAllyUnlockedMgr.ShowDialog( false );
		mNeedShowSoulDialog = false;
	}
	
	void Update() 
	{
	}

	public void StartPlay(int score, int bestScore, int lotusNum, int getKeyFlag, int getScrollFlag,bool canShare)
    {
        // The tutorial level gets its UI adjusted here, and DoPlay skips the level-unlock call for
        // it.
        if(Application.loadedLevelName == "Level_tuto")
        {
            csTutoWinUIAdjust.ExcuteAdjustUI();
        }

		transform.localPosition = new Vector3(0,0,0);
        label_CurrentScore.text = score.ToString ();
        label_BestScore.text = bestScore.ToString ();
		InitPlay ();
       
        mStep = 1;
		// A flag value of 2 shows the owned marker at once, 1 gets the animated reveal in DoPlay,
		// and any other value shows nothing for that item.
		if (getKeyFlag == 2) {
		    csKeyCtrl.ShowGotIcon();
		}
		if (getScrollFlag == 2) {
		    csScrollCtrl.ShowGotIcon();
		}
        shareButton.SetActive(canShare);
		StartCoroutine( DoPlay(score, bestScore, lotusNum, getKeyFlag, getScrollFlag,canShare) );
	}

	void InitPlay()
	{
	}

	IEnumerator DoPlay(int score, int bestScore, int lotusNum, int getKeyFlag, int getScrollFlag,bool canShare)
    {
        // The continue object stays hidden for the whole sequence and comes back only on DoPlay's
        // last line.
        continueObj.SetActive(false);

        TweenAlpha ta = sprite_BGMask.GetComponent<TweenAlpha>();
        ta.enabled = true;

		// With chests present, the key moves to x 0 and the scroll to x 100, and each keeps its y
		// and z.
		if( ChestController.Instance.chestNum > 0 )
		{
			Vector3 v = csKeyCtrl.transform.localPosition;
			v.x = 0;
			csKeyCtrl.transform.localPosition = v; 
			
			v = csScrollCtrl.transform.localPosition;
			v.x = 100;
			csScrollCtrl.transform.localPosition = v; 
		}
		
		yield return new WaitForSeconds( 0.5f );

		UIFadeAnimation fadeAnim = gobj_MonkeyKing.GetComponent<UIFadeAnimation>();
		fadeAnim.PlayAnim( true, false );
		// Waits frame by frame until the fade ends before starting the Monkey King's position
		// tween.
		while( fadeAnim.IsInFade() )
			yield return 1;

        TweenPosition tp = gobj_MonkeyKing.GetComponent<TweenPosition>();
        tp.enabled = true;

		InGame_UIScrollShow uiScrollShow = gobj_VictoryScroll.GetComponent<InGame_UIScrollShow>();
		uiScrollShow.Play(null);

		yield return new WaitForSeconds( 0.3f );

		TweenScale ts = gobj_VictoryBanner.GetComponent<TweenScale>();
		ts.enabled = true;

		yield return new WaitForSeconds( 0.7f );
		
		ts = gobj_BannerFlagL.GetComponent<TweenScale>();
		ts.enabled = true;
		tp = gobj_BannerFlagL.GetComponent<TweenPosition>();
		tp.enabled = true;
		ta = gobj_BannerFlagL.GetComponent<TweenAlpha>();
		ta.enabled = true;
		ts = gobj_BannerFlagR.GetComponent<TweenScale>();
		ts.enabled = true;
		tp = gobj_BannerFlagR.GetComponent<TweenPosition>();
		tp.enabled = true;
		ta = gobj_BannerFlagR.GetComponent<TweenAlpha>();
		ta.enabled = true;

		yield return new WaitForSeconds(0.5f);
		
		PlayWinFX();

		// The key reveal takes 1.1 s: 0.8 s before the spark and 0.3 s after it.
		if( getKeyFlag == 1 )
		{
			csKeyCtrl.ShowIcon();
			yield return new WaitForSeconds( 0.8f );
			ps_KeySpark.Play(true);
			yield return new WaitForSeconds( 0.3f );
		}

		csLotusesCtrl.ShowLotuses( lotusNum, null );
		// Waits 0.3 s per lotus, so 3 lotuses wait 0.9 s. ShowLotuses starts its third reveal at
		// 0.5 s and ends at 0.75 s, so this wait outlasts it.
		yield return new WaitForSeconds( 0.3f * lotusNum );
		
		// Unlike the key, there is no wait after the scroll spark.
		if( getScrollFlag == 1 )
		{
			csScrollCtrl.ShowIcon();
			yield return new WaitForSeconds( 0.8f );
			ps_ScrollSpark.Play(true);
		}

		// Blocks until the treasure manager sets taskDone; until then the dialogs and continue
		// object do not appear.
		if( ChestController.Instance.chestNum > 0 )
		{
			csTreasuresManager.ShowTreasures( ChestController.Instance.chestNum );
			while( csTreasuresManager.taskDone == false )
				yield return 1;
		}
		
		// The flag is cleared after the dialog shows, so a later run shows it again only if the
		// flag is set again.
		if( mNeedShowAllyUnlocked == true )
		{
			csWinAllyUnlockedMgr.ShowDialog( true );
			mNeedShowAllyUnlocked = false;
		}

		if( mNeedShowSoulDialog == true )
		{
			csWinAllyToSoulStoneMgr.ShowDialog( true );
			mNeedShowSoulDialog = false;
		}

        if (Application.loadedLevelName != "Level_tuto")
        {
            // Reads the next level ID from the static selectLevelConfig on WorldMapController.
            csLevelUnlockRateUs.OnLevelUnlocked(WorldMapController.selectLevelConfig.nextLevelID);
        }

        continueObj.SetActive(true);
	}

	public void OnStepComplete()
	{
		mStep++;
	}

	public void NeedShowAllyToSoulStoneDialog()
	{
		mNeedShowSoulDialog = true;
	}
	
	public void NeedShowAllyUnlockedDialog()
	{
		mNeedShowAllyUnlocked = true;
	}

	public void HideScroll()
	{
		// Deactivates the whole scroll controller object, not just its sprites.
		csScrollCtrl.gameObject.SetActive(false);
	}

	public void HideKey()
	{
		csKeyCtrl.gameObject.SetActive(false);
	}

#region  Effect

    private void PlayWinFX()
	{
		ps_WinFX.Play();
	}
#endregion
}
