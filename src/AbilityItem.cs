/*
 * Shows one hero ability as a grid cell. setData stores a HeroAbility, loads the icon atlas and
 * sprite from an optional TransFormTemplate or else from the ability, and then works out which
 * overlay icons are visible. The selected property uses the background sprite as the highlight.
 * Start hides the highlight, timing and new icons, and each later setData call sets them again.
 */
using UnityEngine;

public class AbilityItem : MonoBehaviour {
    public UISprite backgroundSprite;
    public UISprite iconSprite;
	public GameObject lockIcon;
    public GameObject timingIcon;
    public GameObject newIcon;
	public GameObject equipStatus;
    public UISprite bgframeground_UIs;

    private bool _selected;
    private HeroAbility _data;

	/// <summary>
	/// Both properties read from the ability last passed to setData.
	/// </summary>
	public int abilityID{
		get{
            return _data.heroAbilityID;
		}
	}

	public int abilityLevel{
		get{
			return _data.abilityLevel;
		}
	}

	// Use this for initialization
	void Start () {
        selected = false;
		timingIcon.SetActive (false);
		newIcon.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool selected {
        get {
            return _selected;
        }
        set {
            _selected = value;
            this.backgroundSprite.gameObject.SetActive(_selected);
        }
    }
    internal void setData(HeroAbility abilityInfo, TransFormTemplate info) {
        _data = abilityInfo;

        if (info != null)
        {
            iconSprite.atlas = Resources.Load(Const.AtlasPath + info.atlasName, typeof(UIAtlas)) as UIAtlas; ;
            iconSprite.spriteName = info.spriteName;

            bgframeground_UIs.spriteName = UISupport.GetSpriteNameByRarity(abilityInfo.rarity);
        }
        else { 
            iconSprite.atlas = Resources.Load(Const.AtlasPath+abilityInfo.UiatlasName, typeof(UIAtlas)) as UIAtlas;
		    iconSprite.spriteName = abilityInfo.SpriteName;

            bgframeground_UIs.spriteName = UISupport.GetSpriteNameByRarity(abilityInfo.rarity);
        }

		// The equip marker shows only for equipped abilities whose type is not 1.
		equipStatus.SetActive (abilityInfo.info.isEquiped && (abilityInfo.type != 1));

		// The overlay rules are checked in order. A training ability shows only the timer. A maxed
		// ability shows neither the lock nor the new mark. An unlocked ability below max shows the
		// lock, plus the new mark when isFTUE is false. A locked ability shows only the lock.
		if (TrainingManager.Instance.checkAbilityIsTraining (_data.heroAbilityID)) {
			timingIcon.SetActive (true);
			lockIcon.SetActive(false);
			newIcon.SetActive(false);
		} else {
			timingIcon.SetActive (false);
			if (abilityInfo.abilityLevel >= abilityInfo.max_AbilityLevel) {
				lockIcon.SetActive(false);
                newIcon.SetActive(false);
			} else {
				if(abilityInfo.info.isUnlock)
				{
					lockIcon.SetActive(true);
                    newIcon.SetActive(false);

                    if(abilityInfo.info.isFTUE == false)
                    {
                       newIcon.SetActive(true);
                    }
				}else{
                    newIcon.SetActive(false);
					lockIcon.SetActive(true);
				}
			}
		}

		// Any learned level above zero hides the lock again and overrides the branches above. For
		// example, an unlocked level-2 ability below max ends with the lock hidden and the new
		// mark kept.
		if (abilityInfo.abilityLevel > 0) {
			lockIcon.SetActive (false);
		}
	}
}
