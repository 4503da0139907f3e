/*
 * Shows the currently selected transform as a monster icon. InitView reads the selected transform
 * ID from TempleData, looks up its transform row, follows that row's monsterID into the monster
 * table, and loads that monster's atlas and sprite.
 */
using UnityEngine;

public class HeroSpecialAbility : MonoBehaviour 
{
    public UISprite SelectTransSprite;
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    public void InitView() 
    {
        OutLog.Instance.Log("InitTransformView");
        int i = TempleData.Instance.selectedTransformID;
        OutLog.Instance.Log("tranID:" + i);
        // A value of -1 is logged as an error and replaced by a fixed transform ID, so an icon is
        // still drawn.
        if (i == -1)
        {
            OutLog.Instance.LogError("tranID:" + i);
            i = 10400;
        }
        TransformTable transTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
        TransFormTemplate trans = transTable.GetTransformByID(i);
        MonsterTable monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        Monster monster = monsterTable.GetMonsterByid(trans.monsterID);
        SelectTransSprite.atlas = UnityEngine.Resources.Load(Const.AtlasPath + monster.atlasName, typeof(UIAtlas)) as UIAtlas;
        SelectTransSprite.spriteName = monster.spriteName;
    }

    void OnClick() 
    {
        InitPopUpView();
    }

    private void InitPopUpView()
    {
    }
    public void HidePopUpView() 
    {
    }

}
