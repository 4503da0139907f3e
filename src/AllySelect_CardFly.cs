/*
 * Animates a copy of an ally card flying between two transforms' positions and then runs a
 * callback. PlayCardFly copies the display fields of the given tower into the fly card's own
 * AllyTower, moves the source and destination anchors to the two world positions, and starts
 * DoCardFly. While a flight runs, isFlying ignores new requests and the input mask is active.
 */
using UnityEngine;
using System.Collections;

public class AllySelect_CardFly : MonoBehaviour {

    /// <summary>
    /// 需要飞动的卡牌
    /// </summary>
    [SerializeField]
    AllySelect_AllyCard csFlyCard;
    /// <summary>
    /// 屏蔽输入
    /// </summary>
    [SerializeField]
    GameObject gobj_InputMask;
    /// <summary>
    /// 运动起点
    /// </summary>
    [SerializeField]
    Transform tfSrcAss;
    /// <summary>
    /// 运动终点
    /// </summary>
    [SerializeField]
    Transform tfDestAss;
    /// <summary>
    /// 飞动卡牌的父节点
    /// </summary>
    [SerializeField]
    Transform tfFlyCard;

    /// <summary>
    /// 运动状态
    /// </summary>
    [HideInInspector]
    public bool isFlying = false;

    Vector3 mV3Temp;
    TweenAlpha mTweenAlpha;

	void Start () {
        this.mTweenAlpha = gameObject.GetComponent<TweenAlpha>();
	}
	
	void Update () {
	    
	}
    /// <summary>
    /// 卡牌飞动
    /// </summary>
    /// <param name="at">卡牌的信息</param>
    /// <param name="posSrcTF">运动起点</param>
    /// <param name="posDestTF">运动终点</param>
    /// <param name="callBack">运动完成时调用的函数</param>
    public void PlayCardFly(AllyTower at, Transform posSrcTF, Transform posDestTF, voidDelegate callBack)
    {
        // A call made during a flight is dropped, and its callback never runs.
        if (this.isFlying) return;

        // The fields are copied into the card's reusable AllyTower instead of assigning the
        // caller's object.
        if (this.csFlyCard.allyTower == null) this.csFlyCard.allyTower = new AllyTower();
        this.csFlyCard.allyTower.atlasName = at.atlasName;
        this.csFlyCard.allyTower.spriteName = at.spriteName;
        this.csFlyCard.allyTower.modelID = at.modelID;
        this.csFlyCard.allyTower.monsterID = at.monsterID;
        this.csFlyCard.allyTower.towerID = at.towerID;
        this.csFlyCard.allyTower.Rarity = at.Rarity;
        this.csFlyCard.SetAllyTower(this.csFlyCard.allyTower);

        this.tfSrcAss.position = posSrcTF.position;
        this.tfDestAss.position = posDestTF.position;

        this.StartCoroutine(this.DoCardFly(0.3f, callBack));
    }

    IEnumerator DoCardFly(float flyTime, voidDelegate callBack)
    {
        this.isFlying = true;
        this.gobj_InputMask.SetActive(true);

        TweenPosition tp = this.csFlyCard.GetComponent<TweenPosition>();
        tp.duration = flyTime;

        tp.from = this.tfSrcAss.localPosition;
        tp.from.z = 0;
        tp.to = this.tfDestAss.localPosition;
        tp.to.z = 0;

        // The base time of 0.3 s covers up to 500 units, and longer flights scale up in
        // proportion, so a 1000-unit flight takes 0.6 s. The alpha tween stays at 0.9 times
        // flyTime, which is 0.27 s.
        float distance = Vector3.Distance(tp.from, tp.to);
        float maxDistance = 500;
        if (distance > maxDistance)
        {
            tp.duration *= distance / maxDistance;
        }

        tp.ResetToBeginning();
        tp.PlayForward();
        this.mTweenAlpha.duration = flyTime * 0.9f;
        this.mTweenAlpha.ResetToBeginning();
        this.mTweenAlpha.PlayForward();

        // Yields each frame until the alpha tween disables itself, so completion follows the alpha
        // tween rather than the position tween.
        do
        {
            yield return 1;
        }
        while (this.mTweenAlpha.enabled);

        // The card is parked at y -1000 instead of being deactivated.
        this.tfFlyCard.localPosition = new Vector3(0, -1000, 0);
        this.isFlying = false;
        this.gobj_InputMask.SetActive(false);

        if (callBack != null) callBack();
    }

}
