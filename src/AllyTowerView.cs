/*
 * Drives one ally tower cell in an NGUI list. SetAllyTower binds an AllyTower record and fills the
 * colored and gray sprites, the count label and the cost label. IsCurrentSelect and IsSelect then
 * switch the markers, the buy button and the add icon by comparing the bound tower with a chosen
 * tower ID or set of IDs. BuyAlly spends coins, raises both the monster's collect count and the
 * tower's Num, saves the collection through the database manager and sends an analytics event.
 * HideTowerView and InitViewForDrag reset the cell to a placeholder or a bare picture without
 * binding a tower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AllyTowerView : MonoBehaviour {

	/// <summary>
	/// Bound only by SetAllyTower; BuyAlly, GetTower and IsCurrentSelect read it.
	/// </summary>
	private AllyTower allyTower;
	public UISprite picture;
    public UISprite picTure_gray;
	public UISprite num_bg;
	public UILabel num;
	public UISprite selectSprite;
	public UISprite currentSpriteMark;
	public GameObject buyButton;
	public UILabel costLabel;
	public UISprite addSprite;

	/// <summary>
	/// Frame sprite for the cell whose tower ID matches the argument of IsCurrentSelect; every
	/// other bound cell gets a frame chosen by rarity.
	/// </summary>
	string selectSpriteName = "UI_Rim_Selected2";

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs the purchase only when CostResource returns true for costNum coins; otherwise it opens
	/// the not-enough-coins popup and changes nothing.
	/// </summary>
	void BuyAlly(){
		if (TempleData.Instance.CostResource(StoreType.Coin, allyTower.costNum) == true) {
			MonsterTable tempMonsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);	
			Monster m = tempMonsterTable.GetMonsterByid(this.allyTower.monsterID);
			// The monster table's collect count and the tower's own Num each rise by one, so the
			// two counts move together; the label is then refreshed from Num.
			m.collectNum++;
			allyTower.Num++;
			num.text = allyTower.Num.ToString();
			// The database call takes a map of monster ID to amount, here one entry of one unit,
			// wrapped in OpenDB and CloseDB as elsewhere in these files.
			Dictionary<int, int> p=new Dictionary<int, int>();
            p.Add(allyTower.monsterID, 1);
			DataBaseManager.instance.OpenDB();
			DataBaseManager.instance.CollectedMonster(p);
            DataBaseManager.instance.CloseDB();


            // After a purchase Num is nonzero, so the buy button and add icon give way to the
            // count badge, matching the Num != 0 branch of IsCurrentSelect.
            buyButton.SetActive(false);
			addSprite.enabled = false;
			num.enabled = true;
			num_bg.enabled = true ;

			AudioManager.Instance.Play ("UI_Generic_Purchase", false, string.Empty, -1);
            // Analytics only: st3 is PAYER when gem spending is above zero. Any exception is
            // logged and swallowed, so a tracking failure leaves the purchase above in place.
            try
            {
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("st1", "ECO");
                para.Add("st2", "SC_SINK");

                if (TempleData.Instance.GetCostGems() <= 0)
                    para.Add("st3", "NONPAYER");
                else
                    para.Add("st3", "PAYER");

                para.Add("v", allyTower.costNum.ToString());

                // Built by string concatenation; for example towerID 3 gives
                // {"eco_type":"BuyAlly","allyID":3} and the event name BuyAlly_3.
                string data = "{\"eco_type\":\"BuyAlly\",\"allyID\":" + allyTower.towerID + "}";
                para.Add("data", data);

                string kEvent = "BuyAlly_" + allyTower.towerID;
                KontagentBinding.customEvent(kEvent, para);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        } else {

            PopupNotEnoughDialog.ShowDialog (ResourceType.Coin, null);
		}

	}

	/// <summary>
	/// Sets the gray sprite from the tower's atlas, clears the count and hides the badge and
	/// selection frame. The main picture is set inside a catch that ignores errors, so a failure
	/// there still leaves the gray sprite set. The tower is not stored.
	/// </summary>
	public void InitViewForDrag(AllyTower allyTower){
        picTure_gray.atlas = Resources.Load(Const.AtlasPath + allyTower.atlasName, typeof(UIAtlas)) as UIAtlas;
        picTure_gray.spriteName = allyTower.spriteName;
        num.text = string.Empty;
		num_bg.enabled = false ;
        selectSprite.enabled = false;
        try
        {
            this.picture.atlas = Resources.Load(Const.AtlasPath + allyTower.atlasName, typeof(UIAtlas)) as UIAtlas;
            this.picture.spriteName = allyTower.spriteName;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Puts the unidentified-monster placeholder from the icon atlas on both sprites and resets the
    /// picture to 122 by 121, the same scale SetAllyTower uses.
    /// </summary>
    public void HideTowerView()
    {
        this.picture.atlas = Resources.Load(Const.AtlasPath + Const.IconAtlasName, typeof(UIAtlas)) as UIAtlas;
        this.picture.spriteName = Const.UnidentifiyMonsterName;

        this.picTure_gray.atlas = Resources.Load(Const.AtlasPath + Const.IconAtlasName, typeof(UIAtlas)) as UIAtlas;
        this.picTure_gray.spriteName = Const.UnidentifiyMonsterName;

        this.picture.transform.localScale = new Vector3(122, 121, 1);
        num.text = string.Empty;
        num_bg.enabled = false;
        selectSprite.enabled = false;
    }
	
	void OnClick(){
    }

	public void InitAllyTowerForDrag(AllyTower allyTower){

	}

	public void SetAllyTower(AllyTower allyTower){
		this.allyTower = allyTower;
		this.picture.atlas = Resources.Load(Const.AtlasPath + allyTower.atlasName, typeof(UIAtlas)) as UIAtlas;
        this.picture.spriteName = allyTower.spriteName;

        this.picTure_gray.atlas = Resources.Load(Const.AtlasPath + allyTower.atlasName, typeof(UIAtlas)) as UIAtlas;
        this.picTure_gray.spriteName = allyTower.spriteName;
        // Three count states: -100 shows ∞ with the badge, any other nonzero count shows the
        // number, and zero hides the label. The first two hide the add icon; for zero it is left
        // for IsCurrentSelect to set.
        if (allyTower.Num == -100) {
			this.num.text = "∞";
			addSprite.enabled = false;
			num_bg.enabled = true ;
		} else if(allyTower.Num!=0){
			addSprite.enabled = false;
			num_bg.enabled = true ;
			this.num.text = allyTower.Num.ToString();
		}else{
			this.num.enabled = false;
		}

        this.costLabel.text = allyTower.costNum.ToString();

        
        this.picture.transform.localScale = new Vector3(122, 121, 1);
        this.picture.enabled = true;
	}


	public AllyTower GetTower(){
		return this.allyTower;
	}

	public void SelectTower(){
        selectSprite.enabled = true;
    }
	
	public void DeSelectTower(){
        selectSprite.enabled = false;
	}

	/// <summary>
	/// For the matching cell, Num 0 shows the buy button and hides the add icon and badge. For
	/// other cells the buy button is hidden, and Num 0 shows the add icon with the badge.
	/// </summary>
	public void IsCurrentSelect(int towerID){

		if (allyTower != null) {
			if (allyTower.towerID == towerID)
				currentSpriteMark.spriteName = selectSpriteName;
			else
				currentSpriteMark.spriteName = UISupport.GetSpriteNameByRarity (allyTower.Rarity);
		}

		if (allyTower.towerID == towerID) {
			if (allyTower.Num == 0) {
				OutLog.Instance.Log("allyTower.Num == 0");
				buyButton.SetActive(true);
				addSprite.enabled = false;
				num_bg.enabled = false;
			}else{
				num_bg.enabled = true;
			}
		}else{
			buyButton.SetActive(false);
			if(allyTower.Num == 0){
				addSprite.enabled = true;
				num_bg.enabled = true;
			}else{
				num_bg.enabled = true;
			}
		}

	}


	/// <summary>
	/// The highlight is on only when a tower is bound and its ID is in the set, so an unbound cell
	/// is always deselected.
	/// </summary>
	public void IsSelect(HashSet<int> selectTower){

		if (allyTower == null|| !selectTower.Contains(allyTower.towerID)) {
			DeSelectTower();
		} else {
			SelectTower();
		}

	}
}
