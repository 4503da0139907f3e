/*
 * Drives one tab of the hero ability panel, filtered by typeID for the assigned hero. The selected
 * property swaps the back and front tab objects. refrshStatus recomputes the training timer and
 * the new badge from the hero's abilities and the HeroAbilityTable. CompareTo orders tabs by
 * GameObject name, so sorting cells follows their scene names.
 */
using System;
using UnityEngine;

public class AbilityTabCell : MonoBehaviour , IComparable {
    public GameObject timingSprite;
    public GameObject newIcon;
    public Transform tab_back;
    public Transform tab_front;

	[NonSerialized]
	public int typeID;
	[NonSerialized]
	public HeroBase hero;

    public string labelTxt;

    private Vector3 selectedPos;
    private Vector3 normalPos;

    private bool _selected;

    public int CompareTo(object obj)
    {
        return this.gameObject.name.CompareTo((obj as AbilityTabCell).gameObject.name);
    }

    void Start () {
        timingSprite.SetActive(false);

        labelTxt = null;
        
        // The position at Start counts as the selected spot, and normalPos sits 15 to the left and
        // 20 further back, so (100,0,0) gives (85,0,20).
        selectedPos = gameObject.transform.localPosition;
        normalPos = new Vector3(selectedPos.x - 15, selectedPos.y, selectedPos.z + 20);

        // labelTxt was just cleared, so the badge starts hidden.
        this.newIcon.SetActive(labelTxt != null);

        this.selected = false;
	}
	
	void Update () {
	
	}

    public bool selected {
        get {
            return _selected;
        }
        set {
            _selected = value;
            this.tab_back.gameObject.SetActive(!_selected);
            this.tab_front.gameObject.SetActive(_selected);
        }
    }

    public void refrshStatus() {
        if (hero == null)
            return;

		bool isAnyLock = false;
        HeroAbilityTable abTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable) as HeroAbilityTable;

        foreach (var ahry in hero.abilityDic.Values)
        {
            var abData = abTable.GetHeroAbilityByIDandLevel(ahry.heroAbilityID, ahry.learnedLevel);

            if (abData == null)
                continue;

            if (abData.type!=this.typeID)
                continue;

			// The badge turns on once any ability of this tab's type is unlocked, past FTUE and
			// below its max level. Later abilities in the loop cannot turn it off again.
			isAnyLock = isAnyLock || (ahry.isUnlock && !ahry.isFTUE && (abData.abilityLevel < abData.max_AbilityLevel));
		}
        bool isTraining = TrainingManager.Instance.isHeroTraining(hero.heroTowerID, this.typeID);
        this.timingSprite.SetActive(isTraining);

		   // A non-null labelTxt forces the badge on with the text "new". Start clears labelTxt,
		   // so this path needs it set after Start.
		   if (labelTxt != null)
        {
            this.newIcon.SetActive(true);
            this.newIcon.GetComponent<UILabel>().text = "new";
        }
        else
        {
            this.newIcon.SetActive(isAnyLock);
        }

    }
}
