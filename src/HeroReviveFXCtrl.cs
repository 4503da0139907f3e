/*
 * Creates a slider from a Resources prefab under the bottom-left UI anchor and keeps it over this
 * object's screen position each LateUpdate; DestroyTimeBar removes both the slider and this
 * object.
 */
using UnityEngine;

public class HeroReviveFXCtrl : MonoBehaviour 
{
	[HideInInspector]
	public Transform TF ;
	
	UISlider mTimeBar ;
	Transform mTimeBarTF ;
	
	Camera mCamera ;
	float mUIZoom ;
	
	void Awake ()
	{
		TF = transform ;
		
		GameObject goTmp = Resources.Load("profabs/InGame/TimeBar_GraveStone") as GameObject ;
		GameObject goTimeBar = Instantiate(goTmp) as GameObject ;
		mTimeBar = goTimeBar.GetComponent< UISlider >() ;
		
		mTimeBarTF = goTimeBar.transform ;
		mTimeBarTF.parent = GameObject.Find( "Anchor_BL" ).transform ;
		mTimeBarTF.localScale = Vector3.one ;
	}
	
	void Start () 
	{
		mCamera = IsoManager.Instance.IsoCamera ;
		// Converts pixels to a 720-high UI space: on a 1080-pixel screen this is 0.667, so screen
		// y 540 becomes local y 360.
		mUIZoom = 720f / Screen.height ;
	}
	
	void LateUpdate ()
	{
		Vector3 screenPos = mCamera.WorldToScreenPoint( TF.position ) * mUIZoom ;
		screenPos.z = 0 ;
		mTimeBarTF.localPosition = screenPos ;
	}
	
	public void SetTimeBarValue ( float value )
	{
		mTimeBar.value = value ;
	}
	
	public void DestroyTimeBar ()
	{
		Destroy( mTimeBarTF.gameObject ) ;
		Destroy(this.gameObject) ;
	}
}
