/*
 * Animates a UIPanel's clip offset from clippingOffsetBegin to clippingOffsetEnd over totalTime
 * once Play is called. It keeps tfMoveAnchor on the bottom edge of the clip rectangle and
 * tfMoveTarget on the anchor. The optional finish callback receives true on completion, or false
 * when a new Play call replaces it.
 */
using UnityEngine;

public class InGame_UIScrollShow : MonoBehaviour 
{
	[SerializeField]
	private UIPanel panel ;
	
	[SerializeField]
	private Transform tfMoveAnchor ;
	
	[SerializeField]
	private Transform tfMoveTarget;
	
	public AnimationCurve animCurve ;
	
	public Vector2 clippingOffsetBegin ;
	public Vector2 clippingOffsetEnd ;
	public Vector2 clippingSize ;
	
	public float totalTime = 1.0f ;
	
	private bool mPlaying ;
	private float mNormalizedTime ;
	private float mCurTime ;
	private float mCurNormalizedTime ;
	private Vector2 mClippingOffsetDir ;
	private boolDelegate mFinishCallback;
	
	void Awake ()
	{
		// Begin and end are read once here, so changing them after Awake does not change the
		// direction of travel.
		mClippingOffsetDir = clippingOffsetEnd - clippingOffsetBegin ;
		
		// Bottom edge of the clip area: with offset y 100 and height 200, the anchor sits at y 0.
		tfMoveAnchor.localPosition = new Vector3( tfMoveAnchor.localPosition.x, 
				clippingOffsetBegin.y - clippingSize.y / 2f, 
					tfMoveAnchor.localPosition.z ) ;
		if ( tfMoveTarget != null )
		{
			tfMoveTarget.position = tfMoveAnchor.position;
		}
	}
	
	void Start ()
	{
		panel.clipOffset = clippingOffsetBegin ;
	}
	
	void Update () 
	{
		if ( mPlaying ) 
		{
			mCurTime += Time.deltaTime ;
			mCurNormalizedTime = mCurTime / totalTime ;
			
			if ( mCurNormalizedTime > 1 )
			{
				mCurNormalizedTime = 1 ;
			}
			else if ( mCurNormalizedTime < 0 )
			{
				mCurNormalizedTime = 0 ;
			}
			
			panel.clipOffset = clippingOffsetBegin + mClippingOffsetDir * mCurNormalizedTime ;
			
			tfMoveAnchor.localPosition = new Vector3( tfMoveAnchor.localPosition.x, 
					panel.clipOffset.y - clippingSize.y / 2f, 
						tfMoveAnchor.localPosition.z ) ;
			
			if ( tfMoveTarget != null )
			{
				tfMoveTarget.position = tfMoveAnchor.position;
			}
			
			if ( mCurTime > totalTime )
			{
				mPlaying = false ;
				// The callback is cleared before it is invoked, so a Play started inside it keeps
				// its own new callback instead of having it replaced.
				boolDelegate finishCallback = mFinishCallback ;
				mFinishCallback = null ;
				if ( finishCallback != null )
				{
					finishCallback.Invoke( true ) ;
				}
			}
		}
	}
	
	public void Play ( boolDelegate onFinished = null ) 
	{
		mPlaying = true ;
		mNormalizedTime = 0 ;
		mCurTime = 0 ;
		mCurNormalizedTime = 0 ;
		
		if ( mFinishCallback != null )
		{
			mFinishCallback.Invoke( false ) ;
		}
		
		mFinishCallback = onFinished ;
	}
	
	public bool IsPlaying()
	{
		return mPlaying ;
	}
}
