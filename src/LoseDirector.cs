/*
 * Runs the lose screen sequence. StartPlay moves the screen into view, resets the pieces and
 * starts a coroutine. The coroutine enables the background alpha tween, then fades the character,
 * board and title in turn, waiting for each fade to finish. Finally it starts the lightning loop
 * and shows the continue control. Retry controls are hidden when StartPlay is told not to show
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

public class LoseDirector : MonoBehaviour 
{
	[SerializeField]
	private GameObject 	gobj_MK ;
	[SerializeField]
	private GameObject	gobj_LoseBoard ;
	[SerializeField]
	private GameObject 	gobj_LoseTitle ;
	
	[SerializeField]
	private LoseLightingsCtrl	csLightingCtrl ;
	
	[SerializeField]
	private UISprite	sprite_BGMask ;
	
	public GameObject	continueObj ;
	
	private int	mStep ;
	
	[SerializeField]
	public GameObject	RetryObj ;
	
	[SerializeField]
	public GameObject	RecoveryTryObj ;
	
	void Start () 
	{
		sprite_BGMask.color = new Color( 0, 0, 0, 0 ) ;
	}
	
	void Update () 
	{
	
	}
	
	public void StartPlay ( bool IsShowRetryButton )
	{
		this.transform.localPosition = Vector3.zero ;
		
		InitPlay( IsShowRetryButton );
		
		mStep = 1 ;
		StartCoroutine( DoPlay() ) ;
	}
	
	private void InitPlay ( bool IsShowRetryButton )
	{
		csLightingCtrl.StopPlay() ;
		
		// Resets every piece to the same far off-screen position, so a replay starts from the same
		// layout as the first play.
		gobj_MK.transform.localPosition = new Vector3(0, 10000f, 0) ;
		gobj_LoseBoard.transform.localPosition = new Vector3(0, 10000f, 0) ;
		gobj_LoseTitle.transform.localPosition = new Vector3(0, 10000f, 0) ;
		
		// Retry objects are only hidden here, so a later call with true does not show them again.
		if( !IsShowRetryButton )
		{
			RetryObj.SetActive(false);
			RecoveryTryObj.SetActive(false);
		}
	}
	
	private IEnumerator DoPlay ()
	{
		continueObj.SetActive(false) ;
		
		TweenAlpha ta = sprite_BGMask.GetComponent< TweenAlpha >() ;
		ta.enabled = true;
		
		yield return new WaitForSeconds( 0.5f ) ;
		
		UIFadeAnimation fadeAnim = gobj_MK.GetComponent< UIFadeAnimation >() ;
		fadeAnim.PlayAnim( true, false ) ;
		while ( fadeAnim.IsInFade() ) 
		{ 
			yield return 1;
		}
		TweenPosition tp = gobj_MK.GetComponent< TweenPosition >() ;
		tp.enabled = true;
		
		fadeAnim = gobj_LoseBoard.GetComponent< UIFadeAnimation >() ;
		fadeAnim.PlayAnim( true, false ) ;
		while ( fadeAnim.IsInFade() ) 
		{ 
			yield return 1;
		}
		
		yield return new WaitForSeconds(0.1f) ;
		
		fadeAnim = gobj_LoseTitle.GetComponent< UIFadeAnimation >() ;
		fadeAnim.PlayAnim( true, false ) ;
		while ( fadeAnim.IsInFade() ) 
		{ 
			yield return 1;
		}
		
		csLightingCtrl.PlayLightings() ;
		
		continueObj.SetActive(true) ;
	}
	
	public void OnStepComplete () 
	{
		mStep ++ ;
	}
}
