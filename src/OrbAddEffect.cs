/*
 * Shows a number popup by reparenting itself beside an anchor, copying the anchor's local position
 * and scale, and destroying itself after liveTime seconds.
 */
using UnityEngine;

public class OrbAddEffect : MonoBehaviour 
{
	[SerializeField]
	private UILabel label_OrbNum ;
	
	private Transform mTF ;
	
	[SerializeField]
	private float	liveTime = 1.0f ;
	
	void Awake ()
	{
		mTF = transform ;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void PlayAddOrb ( int num, Transform anchor ) 
	{
		mTF.parent = anchor.parent ;
		mTF.localPosition = anchor.localPosition ;
		mTF.localScale = anchor.localScale ;
		
		label_OrbNum.text = num.ToString() ;
		
		Destroy( gameObject, liveTime ) ;
	}
}
