/*
 * Fills an ally detail panel from an AllyTower. Symbol sprites for type, HP, damage, block, price
 * and the two damage and HP slots come from the tower. Damage, HP and price text come from the
 * level-up config entry keyed by the tower's towerID. The shown tower is kept in mCurAllyTower so
 * that a press on any symbol icon can fill the shared popup with that tower's matching Symbols,
 * which means SetAllyDataInfo must run before any icon can be pressed. Start wires every icon's
 * onSymbolPress to OnSymbolIconPress.
 */
using UnityEngine;

public class AllySelect_AllyDataInfo : MonoBehaviour {

    [SerializeField]
    UILabel label_AttackType;
    [SerializeField]
    UILabel label_MaxHP;
    [SerializeField]
    UILabel label_Damage;
    [SerializeField]
    UILabel label_Block;
    [SerializeField]
    UILabel label_Price;
    [SerializeField]
    UISprite sprite_AttackType;
    [SerializeField]
    UISprite sprite_MaxHP;
    [SerializeField]
    UISprite sprite_Damage;
    [SerializeField]
    UISprite sprite_Block;
    [SerializeField]
    UISprite sprite_Price;
    [SerializeField]
    Symbol_PopupCtrl csSymbolInfoDlg;
    [SerializeField]
    Symbol_IconCtrl[]  csSymbolIcons;

    [SerializeField]
    UISprite sprite_DmgSlotA;
    [SerializeField]
    UISprite sprite_DmgSlotB;
    [SerializeField]
    UISprite sprite_HPSlotA;
    [SerializeField]
    UISprite sprite_HPSlotB;


    /// <summary>
    /// 當前界面上的夥伴
    /// </summary>
    AllyTower mCurAllyTower;

	void Start () {
        foreach (Symbol_IconCtrl ctrl in csSymbolIcons)
        {
            ctrl.onSymbolPress = OnSymbolIconPress;
        }
	
	}
	
    /// <summary>
    /// A null symbol or an SID of -1 hides the sprite. Otherwise both atlas and sprite name are
    /// replaced, so a reused panel does not keep the previous ally's icon.
    /// </summary>
    void SetSymbols(UISprite sprite, Symbols sym)
    {
        if (sym == null || sym.SID == -1)
        {
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = true;
            sprite.atlas = UISupport.GetAtlasByName(sym.Atlas);
            sprite.spriteName = sym.IconName;
        }
    }
    public void SetAllyDataInfo(AllyTower ally)
    {
        mCurAllyTower = ally;

        SetSymbols(this.sprite_AttackType, mCurAllyTower.Type_Symbols);
        SetSymbols(this.sprite_MaxHP, mCurAllyTower.HP_symbols);
        SetSymbols(this.sprite_Damage, mCurAllyTower.Dmg_symbols);
        SetSymbols(this.sprite_Block, mCurAllyTower.Block_symbols);
        SetSymbols(this.sprite_Price, mCurAllyTower.Price_Symbols);
        
        this.label_AttackType.text = TextLocalization.GetText(mCurAllyTower.Type_Value);
        
        AllyTowerTable csTowerTable = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        LevelUpAllyTable csLevelAllyTable = (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);
        // This is a dictionary indexer, so a towerID with no level-up entry throws
        // KeyNotFoundException before any label below is written.
        LevelUpAlly csLevelAlly =  csLevelAllyTable.allTableDic[ally.towerID];

        // Damage and HP labels are written only when an ATK or HP property is present; otherwise
        // they keep the previous ally's text. If a type appears twice, the last one wins. The "#0"
        // format shows no decimals, so a value of 12.6 displays as 13.
        for (int i = 0; i < csLevelAlly.propertyList.Count; i++)
        {
            if (csLevelAlly.propertyList[i].type == LevelUpProperty.PropertyType.ATK)
            {
                this.label_Damage.text = csLevelAlly.propertyList[i].value.ToString("#0");
            }
            else if (csLevelAlly.propertyList[i].type == LevelUpProperty.PropertyType.HP)
            {
                this.label_MaxHP.text = csLevelAlly.propertyList[i].value.ToString("#0");
            }
        }
        this.label_Block.text = mCurAllyTower.Block_Value;
        // The price shown is the level table's curBuildCost, while the price icon comes from the
        // tower's Price_Symbols.
        this.label_Price.text = csLevelAlly.curBuildCost.ToString();


        SetSymbols(this.sprite_DmgSlotA, mCurAllyTower.Dmg_SlotA_Symbols);
        SetSymbols(this.sprite_DmgSlotB, mCurAllyTower.Dmg_SlotB_Symbols);
        SetSymbols(this.sprite_HPSlotA, mCurAllyTower.HP_SlotA_Symbols);
        SetSymbols(this.sprite_HPSlotB, mCurAllyTower.HP_SlotB_Symbols);
    }

    /// <summary>
    /// ShowDialog gets the press state on both press and release, but symbol info is loaded only on
    /// press. Orb maps to the price symbol. A symbol type not listed here still calls ShowDialog
    /// but leaves the dialog's info unchanged.
    /// </summary>
    public void OnSymbolIconPress(SymbolTypeEnum symbolType, bool pressDowm)
    {
        csSymbolInfoDlg.ShowDialog(pressDowm);

        if (pressDowm)
        {
            if (symbolType == SymbolTypeEnum.Type)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Type_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.HP_symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Dmg_symbols);
            }
            else if (symbolType == SymbolTypeEnum.Block)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Block_symbols);
            }
            else if (symbolType == SymbolTypeEnum.Orb)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Price_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage_Slot1)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Dmg_SlotA_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage_Slot2)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.Dmg_SlotB_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP_Slot1)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.HP_SlotA_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP_Slot2)
            {
                csSymbolInfoDlg.SetSymbolInfo(mCurAllyTower.HP_SlotB_Symbols);
            }
        }
    }
}
