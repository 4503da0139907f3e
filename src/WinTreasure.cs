/*
 * Animates one treasure chest through three coroutine stages, started by ShowTreasure,
 * OpenTreasure and MoveTreasure. Each stage stores its callback in the shared onFinished field,
 * replacing the previous one. At its end, each stage calls onFinished with treasureIndex so the
 * caller knows which chest finished. If a stage starts before the previous one ends, both run and
 * both call the most recently stored callback.
 */
using UnityEngine;
using System.Collections;

public class WinTreasure : MonoBehaviour 
{
	/// <summary>
	/// Passed back through every stage's callback.
	/// </summary>
	public int	treasureIndex;
	public Transform TF;
	public Animation	 animModel;
	public UISprite		sprite_Light;			// 寶箱 ─ 發塵KIRA！
	public ParticleSystem ps_OpenShine;			// 寶箱打開特效

	public Transform 		destination;		// 寶箱移動替換動作模型的目的地
	/// <summary>
	/// Written into label_Coins when the chest opens.
	/// </summary>
	public int				rewardCoinsNum;
	public GameObject		gobj_Coins;			// 銅錢獎勵圖與數值組(UIGameObject)
	public UILabel			label_Coins;		// 銅錢獎勵數值
	
	private intDelegate onFinished;				// 事件通知 directory
	private AnimationState mAnimStateIdle;		// 寶箱待機動作
	
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void ShowTreasure(intDelegate finishCallBack = null)
	{
		onFinished = finishCallBack;
		gameObject.SetActive (true);
		StartCoroutine( DoShowTreasure() );
	}
	
	IEnumerator DoShowTreasure ()
	{
		Transform tfModel = animModel.transform;
		// The model starts 1000 units up; the position tween below is reset and played forward
		// from there.
		tfModel.localPosition = new Vector3( 0, 1000, 0 );
		mAnimStateIdle = animModel.CrossFadeQueued( "idle", 0.1f, QueueMode.CompleteOthers );
		mAnimStateIdle.speed = 0.001f;	// 從待機狀態開始, 保證待機音效一定播, 速度有設0會有問題
		yield return 1;	
		
		TweenPosition tp = tfModel.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
		yield return new WaitForSeconds( 0.5f );
		// Idle returns to normal speed 0.5 s after the drop tween starts, then the callback fires.
		mAnimStateIdle.speed = 1f;
		if( onFinished != null )
			onFinished(treasureIndex);
	}
	
	public void OpenTreasure(intDelegate finishCallBack = null)
	{
		onFinished = finishCallBack;
		StartCoroutine( DoOpenTreasure() );
	}
	
	IEnumerator DoOpenTreasure ()
	{
		Transform tfModel = animModel.transform;

		// 開啟動作
		AnimationState asDeath = animModel.CrossFadeQueued( "death", 0.1f, QueueMode.CompleteOthers );	// 全部當前動作與此動作做淡入轉換
		// At 4x speed, the 0.025 s wait, one frame and the 0.1 s wait cover about 0.5 s of the
		// death clip before speed 0 freezes it open.
		asDeath.speed = 4;
		yield return new WaitForSeconds(0.025f);		// death.01, 調整聲音
		ps_OpenShine.Play(true);						// 寶箱打開特效
		yield return 1;

		// 銅錢出現
		gobj_Coins.SetActive( true );
		label_Coins.text = rewardCoinsNum.ToString();
		
		TweenScale ts = gobj_Coins.GetComponent<TweenScale>();
		ts.ResetToBeginning();
		ts.PlayForward();
		
		TweenPosition tp = gobj_Coins.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
		yield return new WaitForSeconds(0.1f);			// 停住動作

		asDeath.speed = 0;
		yield return new WaitForSeconds(0.5f);			// 特效表演時間

		// 事件通知蓮花數減少
		if( onFinished != null )
			onFinished(treasureIndex);
	}
	
	public void MoveTreasure(intDelegate finishCallBack = null)
	{
		onFinished = finishCallBack;
		StartCoroutine( DoMoveTreasure() );
	}
	
	IEnumerator DoMoveTreasure ()
	{
		Transform tfModel = animModel.transform;

		// 寶箱瞬間變小, 幾乎是看不出來的帥 ! , 為了光在寶箱縮放前改變寶箱位置後來新增
		sprite_Light.enabled = false;
		// The light is hidden and the scale tween starts before the chest moves.
		TweenScale ts = tfModel.GetComponent<TweenScale>();
		ts.ResetToBeginning();
		ts.PlayForward();

		Vector3 src = TF.position;
		Vector3 dir = destination.position - src;
		float time = 0.2f;
		float timeAcc = 0.0f;
		// Moves linearly over 0.2 s, so at timeAcc 0.1 the chest is halfway. The last step can
		// stop short, so the position is snapped to the destination afterwards.
		while (timeAcc < time) 
		{
			TF.position = src + dir * timeAcc / time;
			timeAcc += Time.deltaTime;
			yield return 1;
		}
		TF.position = destination.position;

		// 動畫改動, 額外把寶箱動畫往前推
		yield return 1;
		// Adds 50 on local z each time, so repeated moves add up.
		tfModel.localPosition += new Vector3( 0, 0, 50);

		// 事件通知蓮花數減少
		if( onFinished != null )
			onFinished(treasureIndex);
	}

	public void ShowCoinsLabel(bool show)
	{
		// Toggles the whole coin group, both icon and label.
		gobj_Coins.SetActive( show );
	}
}
