/*
 * Drives one card in a card battle: attack, HP and speed labels found by child name, a 3D model
 * shown and hidden with a scale tween, and short-lived effects. InitCard fills the labels.
 * Creat3DModel must run before ShowModel, HideModel or any animation call, because it creates the
 * model, its Animation and the tween. Damage, healing and the countdown change the stored
 * NetCard's fields and the labels together. When HP reaches zero, HideModel plays the death effect
 * and hides the whole card after the tween duration.
 */
using UnityEngine;
using System;
using System.Collections;

public class NetCardView : MonoBehaviour
{
	NetCard netcard; 
	UILabel attackLabel;
	UILabel HPLabel;
	UILabel speedLabel;
	/// <summary>
	/// Set once GetLink has run, so the child lookups happen only once, whether Start or InitCard
	/// calls it first.
	/// </summary>
	bool isLinkSubView = false;

	GameObject model3D;
	Animation modelAnimation;

	UISprite headSprite;
	TweenScale tweenScale;

	public GameObject hightLightFrame;
	public Transform animationTransform;
	public Transform notRotateTransform;

	Animation cardAnimation;
    

	// Use this for initialization
	void Start ()
	{
		if (!isLinkSubView) {
			GetLink ();
		}
	}
	
	void GetLink ()
	{

		if (isLinkSubView == true)
			return;
		// Labels are matched by child object name: "Attack", "HP" and "Speed". A missing child
		// leaves its field null.
		UILabel[] labels = GetComponentsInChildren<UILabel> ();
		foreach (UILabel u in labels) {
			if (u.gameObject.name.Equals ("Attack")) {
				attackLabel = u;
			} else if (u.gameObject.name.Equals ("HP")) {
				HPLabel = u;
			} else if (u.gameObject.name.Equals ("Speed")) {
				speedLabel = u;
			}
		}

		UISprite[] sprites = GetComponentsInChildren<UISprite> ();
		foreach (UISprite s in sprites) {
			if (s.gameObject.name.Equals ("head")) {
				headSprite = s;
			}
		}

		isLinkSubView = true;

		cardAnimation = animationTransform.GetComponent<Animation> ();
	
	}




	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Valid only after Creat3DModel has created the tween.
	/// </summary>
	public float GetModelOutTime ()
	{
		return tweenScale.duration;
	}

	public void Healed (int blood)
	{
		netcard.hp += blood;
		HPLabel.text = string.Empty + netcard.hp;
	}

	public void RotateContant (float z)
	{
		notRotateTransform.localRotation = Quaternion.Euler (0, 0, z);
	}

	public void Creat3DModel ()
	{

		Transform tr = null;
	
		// With no card data, the model for unit 401 is used instead.
		if (netcard == null) {
			OutLog.Instance.Log ("netcard == null || cardId == null");
			tr = UnitManager.GetModelPrefabeOfUnit (401);
		} else {
			int modelId = netcard.modelID;
			tr = UnitManager.GetModelPrefabeOfUnit (modelId);
			if (tr == null) {
				OutLog.Instance.LogError ("3dmodel == null cardId " + modelId);
			}
		}

		Transform m3d = Instantiate (tr) as Transform;


		if (m3d.gameObject.name.StartsWith ("MonkeyKing")) {
			TrailRenderer trailRender = m3d.GetComponentInChildren<TrailRenderer> ();
			trailRender.startWidth = 0.4f;
			trailRender.endWidth = 0.1f;
		} 

		m3d.parent = animationTransform;
		// A scale of 60 matches the tween's end value, so the resting size equals the size
		// ShowModel grows the model to.
		m3d.localScale = new Vector3 (60, 60, 60);
		m3d.localPosition = new Vector3 (0, 0, 0);
		m3d.localRotation = Quaternion.Euler (270, 0, 0);
		model3D = m3d.gameObject;
	
		
		modelAnimation = model3D.GetComponent<Animation> ();
		modelAnimation.playAutomatically = false;
		tweenScale = model3D.GetComponent<TweenScale> ();
		if (tweenScale == null)
			tweenScale = model3D.AddComponent<TweenScale> ();
		
		// The tween runs from 0.001 to 60 over 0.5 s. Playing it forward grows the model in;
		// playing it backward shrinks it out and then fires TweenScaleSmallEvent.
		tweenScale.from = new Vector3 (1, 1, 1) * 0.001f;
		tweenScale.to = new Vector3 (1, 1, 1) * 60;
		tweenScale.duration = 0.5f;
		tweenScale.eventReceiver = this.gameObject;
		tweenScale.callWhenFinished = "TweenScaleSmallEvent";
		// The tween and the model stay off until ShowModel turns them on.
		tweenScale.enabled = false;
		model3D.SetActive (false);


		
	}
	
	public void InitCard (NetCard nc)
	{    
		this.netcard = nc;

		GetLink ();

		// Structure cards show no attack value. A speed of 0 shows an empty speed label.
		if (nc.type == CardType.Structure) {
			attackLabel.text = string.Empty;
		} else {
			attackLabel.text = string.Empty + netcard.attack;
		}
		if (nc.hp <= 0) {
			OutLog.Instance.LogError ("??(nc.hp <= 0)??");
		}
		HPLabel.text = string.Empty + nc.hp;
		if (nc.speed != 0) {
			speedLabel.text = string.Empty + nc.speed;
		} else {
			speedLabel.text = string.Empty;
		}
		OutLog.Instance.Log ("spriteName" + netcard.spriteName);
		if (netcard.spriteName.Equals ("null")) 
		{
	
		}
		
		headSprite.spriteName = netcard.spriteName;
		
		hightLightFrame.SetActive (false);


	}

	public void SetIsSelected (bool yes)
	{
	
	}

	void OnClick ()
	{
		// Commander cards ignore clicks. Other cards pass the click to the CardListViewBase two
		// levels up, which must exist.
		if (netcard.type != CardType.Commander) {
			CardListViewBase cardListBase = transform.parent.parent.GetComponent<CardListViewBase> ();
			cardListBase.OnSelect (this.gameObject);
		}
	}

	public NetCard getNetCard ()
	{
		return netcard;
	}

	//on battle someone used skill card this card started count down.
	public void UpdataTimer ()
	{
		// Each call counts speed down by one and shows the new value, or a blank at 0: 2 shows 1,
		// then blank. A speed of 0 is left unchanged.
		if (netcard.speed != 0) {
			int i = netcard.speed;
			i--;
			if (i != 0) {
				speedLabel.text = string.Empty + i;
			} else {
				speedLabel.text = string.Empty;
			}
			netcard.speed--;

		}
	}

	public NetCard GetNetCard ()
	{
		return netcard;
	}

	public bool Hurt (int demage)
	{
		// The hurt effect and card animation start 0.2 s later, whether or not this hit kills the
		// card. Returns true when HP drops to zero or below.
		StartCoroutine (ShowHurtVfx ());
		netcard.hp -= demage;
		if (netcard.hp <= 0) {
			OutLog.Instance.Log ("a card dead");
			HPLabel.text = "0";
			PlayDeadAnimation ();
			return true;
		} else {
			HPLabel.text = string.Empty + netcard.hp;
		}
		return false;
	}

	IEnumerator ShowHurtVfx ()
	{
		yield return new WaitForSeconds (0.2f);
		// Effect prefabs are loaded from Resources by path and removed by DestoryVfx after 0.5 s.
		GameObject vfx = Instantiate (Resources.Load (Const.CardBattleVFXProfabPath + Const.HurtVFXName)) as GameObject; 
		vfx.transform.parent = transform;
		vfx.transform.localScale = new Vector3 (100, 100, 100);
		vfx.transform.localPosition = new Vector3 (0, 0, -80);
		StartCoroutine (DestoryVfx (vfx));
		cardAnimation.Play ("card_animation");

	}

	public IEnumerator ShowModel ()
	{

		GameObject vfx = Instantiate (Resources.Load (Const.CardBattleVFXProfabPath + Const.Fire_spawnProfabName)) as GameObject; 
		vfx.transform.parent = transform;
		vfx.transform.localScale = new Vector3 (130, 200, 180);
		vfx.transform.localPosition = new Vector3 (0, 0, 0);
		
		vfx.transform.localRotation = Quaternion.Euler (270, 0, 0);
		
		StartCoroutine (DestoryVfx (vfx));
		
		model3D.SetActive (true);
		
		modelAnimation.Play ("idle");
		
		// Clearing the callback stops the finished grow tween from calling TweenScaleSmallEvent,
		// which would hide the model.
		tweenScale.callWhenFinished = string.Empty;
		
		tweenScale.Play (true);
		
		hightLightFrame.SetActive (true);
		
		yield return null;
	}
	
	public void HideModel ()
	{
		hightLightFrame.SetActive (false);
		// A living card shrinks its model back out, and the tween callback then hides it. A dead
		// card hides the model at once, shows the death effect and hides the whole card after the
		// tween duration.
		if (netcard.hp > 0) {
			tweenScale.callWhenFinished = "TweenScaleSmallEvent";
			
			tweenScale.Play (false);
			
			if (netcard.hp > 0) {
				modelAnimation.Play ("idle");
			}
		} else {
			
			GameObject vfx = Instantiate (Resources.Load (Const.CardBattleVFXProfabPath + Const.CardDeathVFXName)) as GameObject; 
			model3D.SetActive (false);
			
			vfx.transform.parent = transform;
			vfx.transform.localPosition = new Vector3 (0, 0, -100);
			vfx.transform.localScale = new Vector3 (1, 1, 1) * 100;
			
			
			StartCoroutine (HideGameObject (this.gameObject, tweenScale.duration));
			
		}
	}

	void CreatVFX (string vfxName, float scaleNum)
	{
		
		GameObject vfx = Instantiate (Resources.Load (Const.CardBattleVFXProfabPath + vfxName)) as GameObject; 
		vfx.transform.parent = transform;
		
		vfx.transform.localScale = new Vector3 (scaleNum, scaleNum, scaleNum);
		vfx.transform.localPosition = new Vector3 (0, 0, 0);
		
		vfx.transform.localRotation = Quaternion.Euler (270, 0, 0);
		
		StartCoroutine (DestoryVfx (vfx));
	}
	//CALL BACK
	void TweenScaleSmallEvent ()
	{
		// Runs after the shrink finishes: a living card only hides its model, while a dead one
		// hides the whole card.
		if (netcard.hp > 0) {
			StartCoroutine (DisActiveModel (0.0f));
		} else {
			this.gameObject.SetActive (false);
		}
	}

	IEnumerator DisActiveModel (float delateTime)
	{
		yield return new WaitForSeconds (delateTime);
		model3D.SetActive (false);
	}

	public void Attack ()
	{
		
		// Errors from playing the attack clip are logged instead of thrown. PlayAttackAnimation
		// plays the same clip without this guard.
		try {
			modelAnimation.Play (netcard.animationName);
		} catch {
			OutLog.Instance.LogError ("card battle play animation exception");
		}
	}

	IEnumerator HideGameObject (GameObject go, float time)
	{
		yield return new WaitForSeconds (time);
		go.SetActive (false);
	}

	IEnumerator DestoryVfx (GameObject vfx)
	{
		yield return new WaitForSeconds (0.5f);
		Destroy (vfx);
	}

	public void PlayDeadAnimation ()
	{
		
	}

	public void PlayAttackAnimation ()
	{
		modelAnimation .Play (netcard.animationName);
	}
}
