/*
 * Hero detail panel. InitHeroInfo replaces the model under modelParent with a fresh instance of
 * the hero's model, fills in name, level, stat symbols and values, and caches the model's
 * Animation. Every frame, Update shows or hides this hero's training bar, effect and remaining
 * time. It also drives a loop that plays "idle_1" after a random delay and cross-fades back to
 * idle once nothing is playing. Training completion arrives through TrainingManager.trainDelegate,
 * which is subscribed in Start and removed in OnDestroy, and is passed on to abilityList for the
 * shown hero.
 */
using UnityEngine;
using System.Collections;
using System;

public class HeroTowerInfo : MonoBehaviour {

    public Transform modelParent = null;
    public UILabel heroName = null;
    public UILabel heroNameShadow = null;
    public UILabel heroLevelLabel = null;
    public GameObject prograssGameObejct = null;
    public UISlider prograss = null;
    public UILabel remainTimeLabel = null;
    public HeroBase heroBase = null;
    public HeroAbilityList heroAbilityView = null;
    public GameObject trainEffect = null;

    public HeroAbilityList abilityList = null;
    //data needed 

    public UISprite hpicon;
    public UISprite hpslot1icon;
    public UISprite hpslot2icon;

    public UISprite dmgicon;
    public UISprite dmgslot1icon;
    public UISprite dmgslot2icon;

    public UISprite spdIcon;
    public UISprite blockIcon;

    public UILabel hpValueLabel;
    public UILabel dmgValueLabel;
    public UILabel spdValueLabel;
    public UILabel blockValueLabel;

    /// <summary>
    /// Animation of the spawned model. It stays null until a model is shown, and while it is null
    /// the special animation loop does nothing.
    /// </summary>
    Animation modeAnimation = null;
    /// <summary>
    /// True while a delayed special clip is scheduled or playing; it stops another one from being
    /// scheduled.
    /// </summary>
    bool isPlayingSpecialAnimation = false;
    bool isFirstSpecialAnimation = true;

	// Use this for initialization
	void Start () {
        TrainingManager.Instance.trainDelegate += HasAbilityTrainFinished;
	}

    /// <summary>
    /// Unity never calls a method named Destroy as a lifecycle message, so OnDestroy calls this
    /// unsubscription.
    /// </summary>
    void Destroy() {
        TrainingManager.Instance.trainDelegate -= HasAbilityTrainFinished;
    }

    void OnDestroy() {
        Destroy();
    }

	// Update is called once per frame
	void Update () {
        IsHasAbilityIsTraining();
        PlaySpecialAnimation();
	}

    public void InitHeroInfo(HeroBase hero)
    {
        DesplayHeroInfo(hero);
    }

    private void DesplayHeroInfo(HeroBase hero)
    {
        heroBase = hero;
        // Object.Destroy takes effect at the end of the frame, so children can be destroyed while
        // modelParent is still being iterated.
        foreach(Transform t in modelParent)
        {
            Destroy(t.gameObject);
        }
        Debug.Log(hero.heroName);
        if (heroName != null)
        {
            heroName.text = hero.heroName;
            heroNameShadow.text = hero.heroName;
        }   

        Transform model = hero.GetModelTransform();
        heroLevelLabel.text = hero.level.ToString();
        // Returning here leaves the stat widgets and modeAnimation unchanged.
        if (model == null)
        {
            OutLog.Instance.LogError("model == null    heroTowerID," + hero.heroTowerID+ "model id:" + hero.GetModelTransform() );
            return;
        }
        Transform modelTran = Instantiate(model) as Transform;
        modelTran.parent = modelParent;
        
        modelTran.localPosition = new Vector3(0, 0, 0);

        // Hero tower ID 4 uses the "idle_stand" clip at scale 40; every other hero uses "idle" at
        // scale 50. PlaySpecialAnimation picks the same clip when it fades back.
        if (hero.heroTowerID == 4)
        {
            modelTran.GetComponent<Animation>().Play("idle_stand");
            modelTran.localScale = new Vector3(40.0f, 40.0f, 40.0f);
        }
        else
        {
            modelTran.GetComponent<Animation>().Play("idle");
            modelTran.localScale = new Vector3(50.0f, 50.0f, 50.0f);
        }
        modeAnimation = modelTran.GetComponent<Animation>();
        // Clearing the flag lets the next Update schedule a special clip for the new model.
        isPlayingSpecialAnimation = false;
        modelTran.localRotation = Quaternion.Euler(270.0f,0,0);

        // The hero must be a MainHero; otherwise this cast throws InvalidCastException, which
        // nothing in this method catches.
        MainHero mainhero = (MainHero)hero;

        SetSymbols(hpicon, mainhero.HP_Icon_Symbols);
        SetSymbols(hpslot1icon, mainhero.HP_SlotA_Symbols);
        SetSymbols(hpslot2icon, mainhero.HP_SlotB_Symbols);

        SetSymbols(dmgicon, mainhero.Dmg_Icon_Symbols);
        SetSymbols(dmgslot1icon, mainhero.Dmg_SlotA_Symbols);
        SetSymbols(dmgslot2icon, mainhero.Dmg_SlotB_Symbols);

        SetSymbols(spdIcon, mainhero.Spd_Icon_Symbols);
        SetSymbols(blockIcon, mainhero.Block_Icon_Symbols);

        // HP and damage are shown as base value plus bonus: HP_Value 100 with hpAdd 20 shows
        // "120". Speed and block values are assigned to the labels as they are.
        hpValueLabel.text = (mainhero.HP_Value + mainhero.hpAdd).ToString() ;
        dmgValueLabel.text = (mainhero.Dmg_Value + mainhero.atkAdd).ToString();
        spdValueLabel.text = mainhero.Spd_Value ;
        blockValueLabel.text = mainhero.Block_Value;
    }

    private void PlaySpecialAnimation()
    {
        if (isPlayingSpecialAnimation == false && modeAnimation != null)
        {
            int time;
            
                // Random.Range with int arguments excludes its maximum, so the first special clip
                // waits 3 to 5 seconds and later ones wait 8 to 14.
                if (isFirstSpecialAnimation)
                {
                    time = UnityEngine.Random.Range(3, 6);
                }
                else
                {
                    time = UnityEngine.Random.Range(8, 15);
                }

            isFirstSpecialAnimation = false;
            StartCoroutine(playSAnimation(time));
            isPlayingSpecialAnimation = true;
        }

        // This runs every frame regardless of the flag. Once the Animation reports nothing
        // playing, it cross-fades to the idle clip and clears the flag, so the following frame
        // schedules the next delayed special clip.
        if (modeAnimation != null && !modeAnimation.isPlaying)
        {
            if (heroBase.heroTowerID == 4)
            {
                modeAnimation.CrossFade("idle_stand", 0.5f);
            }
            else
            {
                modeAnimation.CrossFade("idle", 0.5f);
            }
            
            isPlayingSpecialAnimation = false;
        }
    }

    IEnumerator playSAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        // The flag is checked again after the wait because the idle branch may have cleared it in
        // the meantime; in that case no clip is started.
        if (modeAnimation != null && isPlayingSpecialAnimation)
        {
            try
            {
                modeAnimation.CrossFade("idle_1", 0.5f);
            }
            catch
            {
                // A failed cross-fade clears the flag so a later frame can schedule another try.
                isPlayingSpecialAnimation = false;
            }

        }
    }



    private void SetSymbols(UISprite sprite, Symbols sym)
    {
        // A missing symbol, or one whose SID is -1, hides the sprite instead of loading an atlas.
        if (sym == null || sym.SID == -1)
        {
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = true;
            sprite.atlas = UnityEngine.Resources.Load(Const.AtlasPath + sym.Atlas, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = sym.IconName;
        }
    }
    private void IsHasAbilityIsTraining()
    {
        try
        {
            // Progress shows only while a training runs for the hero ID of this panel's hero;
            // otherwise the bar and effect are hidden.
            if (this.heroBase != null && TrainingManager.Instance.hasTraining && TrainingManager.Instance.trainingAbility.heroID == this.heroBase.heroTowerID)
            {
                prograssGameObejct.SetActive(true);
                trainEffect.SetActive(true);
                TrainingAbility trainingAbiity = TrainingManager.Instance.trainingAbility;
                prograss.sliderValue = trainingAbiity.process;
                string remainingTimeStr = String.Empty;
                TimeSpan remainingSpan = trainingAbiity.remainingTime;
                // Zero days, hours and minutes are skipped, and the seconds are always appended
                // plus one. For example, 1 hour 0 minutes 30 seconds gives "1h31s", and 45 seconds
                // gives "46s".
                if (remainingSpan.Days > 0)
                {
                    remainingTimeStr += remainingSpan.Days + "d";
                }
                if (remainingSpan.Hours > 0)
                {
                    remainingTimeStr += remainingSpan.Hours + "h";
                }
                if (remainingSpan.Minutes > 0)
                {
                    remainingTimeStr += remainingSpan.Minutes + "m";
                }
                remainingTimeStr += (remainingSpan.Seconds + 1) + "s";
                remainTimeLabel.text = remainingTimeStr;
            }
            else
            {
                prograssGameObejct.SetActive(false);
                trainEffect.SetActive(false);
            }
        }
        catch (Exception e)
        {
            // Errors such as unassigned widgets are logged each frame instead of stopping Update.
            OutLog.Instance.LogError(e.ToString() + "desplay hero ability train time on hero view");
        }
    }

    private void HasAbilityTrainFinished(TrainingAbility trainAbility)
    {
        OutLog.Instance.Log("trainAbility finished" + trainAbility.AbilityID);
        // Only completions for the hero shown here are passed to the ability list.
        if (trainAbility.heroID == this.heroBase.heroTowerID)
        {
            abilityList.AbilityUpgrade(trainAbility.AbilityID);
        }
    }
}
