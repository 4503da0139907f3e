/*
 * Slides a content panel horizontally with an NGUI TweenPosition. PlayAnimation moves this object,
 * either in from 3000 units to the side or out to 3000 units, over 0.5 seconds. It then repeats
 * the same motion on every TempleContentAnimation in its list through PlayChildAnimation. Only the
 * leaving tween of PlayAnimation asks for DestoryContent when it finishes, so only that object
 * destroys itself; the child tweens play the motion without a finish callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleContentAnimation : MonoBehaviour {

    private TweenPosition tweenPosition;

	private float distanceX = 3000.0f;
	private float animationTime = 0.5f;

    /// <summary>
    /// Panels that move together with this one; PlayAnimation drives them through
    /// PlayChildAnimation, which does not pass the call on further.
    /// </summary>
    public List<TempleContentAnimation> templeContentAniamtioinList;

    public TempleContentAnimation() { }
    

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// isCome slides the panel from the side to x 0; otherwise it slides from 0 to the side. With
    /// isLeft true, coming starts at -3000 and leaving ends at +3000, so the panel enters from the
    /// left and exits to the right.
    /// </summary>
    public void PlayAnimation(bool isCome, bool isLeft)
    {
        LinkComponent();
        // The tween is reset before from and to are changed, so a reused tween starts again from
        // its beginning.
        tweenPosition.ResetToBeginning();
        tweenPosition.duration = animationTime;
        if (isCome)
        {
            if (isLeft)
            {
                tweenPosition.from = new Vector3(-distanceX, 0, 0);
                tweenPosition.to = new Vector3(0.0f, 0, 0);
            }else
            {
                tweenPosition.from = new Vector3(distanceX, 0, 0);
                tweenPosition.to = new Vector3(0.0f, 0, 0);
            }
            tweenPosition.Play(true);
        }else
        {
            if (isLeft)
            {
                tweenPosition.from = new Vector3(0.0f, 0, 0);
                tweenPosition.to = new Vector3(distanceX, 0, 0);
            }else
            {
                tweenPosition.from = new Vector3(0.0f, 0, 0);
                tweenPosition.to = new Vector3(-distanceX, 0, 0);
            }
            // Uses NGUI's callback by method name: when the exit tween ends, DestoryContent is
            // called on this GameObject.
            tweenPosition.eventReceiver = gameObject;
            tweenPosition.callWhenFinished = "DestoryContent";
            
            tweenPosition.Play(true);

        }
        if (templeContentAniamtioinList != null && templeContentAniamtioinList.Count > 0)
        {
            foreach(TempleContentAnimation tempAnimation  in templeContentAniamtioinList)
            {
                tempAnimation.PlayChildAnimation(isCome, isLeft);
            }
        }
    }

    /// <summary>
    /// Same motion as PlayAnimation for a linked panel, but it sets no finish callback and triggers
    /// no further panels.
    /// </summary>
    public void PlayChildAnimation(bool isCome, bool isLeft)
    {
        LinkComponent();
        tweenPosition.ResetToBeginning();
        tweenPosition.duration = animationTime;
        if (isCome)
        {
            if (isLeft)
            {
                tweenPosition.from = new Vector3(-distanceX, 0, 0);
                tweenPosition.to = new Vector3(0.0f, 0, 0);
            }
            else
            {
                tweenPosition.from = new Vector3(distanceX, 0, 0);
                tweenPosition.to = new Vector3(0.0f, 0, 0);
            }
            tweenPosition.Play(true);
        }
        else
        {
            if (isLeft)
            {
                tweenPosition.from = new Vector3(0.0f, 0, 0);
                tweenPosition.to = new Vector3(distanceX, 0, 0);
            }
            else
            {
                tweenPosition.from = new Vector3(0.0f, 0, 0);
                tweenPosition.to = new Vector3(-distanceX, 0, 0);
            }
            tweenPosition.Play(true);

        }
    }

    void DestoryContent()
    {
        if(gameObject != null)
            Destroy(gameObject);
    }







    /// <summary>
    /// Reuses an existing TweenPosition or adds one; an added one is disabled at once so that it
    /// does not run before from and to are set.
    /// </summary>
    private void LinkComponent()
    {
        if (tweenPosition == null)
        {
            tweenPosition = GetComponent<TweenPosition>();
            if (tweenPosition == null)
            {
                tweenPosition = gameObject.AddComponent<TweenPosition>();
                tweenPosition.enabled = false;
            }
        }
    }


}
