/*
 * Shows one gacha reward and grants it in the same step. InitRewardView passes the template to
 * ShowReward. ShowReward first spawns a quality-coloured model under modelParent through InitQian.
 * Then, by reward type, it credits coins or gems, or picks a random ally or unlocked bomb, raises
 * its count and writes it to the database, and fills the icon and label. ShowCard later swaps the
 * model for the card with two scale tweens; every InitRewardView call grants the reward again and
 * spawns another model.
 */
using UnityEngine;
using System.Collections.Generic;

public class GatchaRewardView : MonoBehaviour {
    //奖励图标
    public UISprite iconSprite;

    /// <summary>
    /// Frame shown only for ally and bomb rewards; each such reward moves it -3 on local z, and the
    /// move adds up if ShowReward runs again on the same view.
    /// </summary>
    public Transform kuang;
    //卡片数量图
    public UISprite qtySprite;
    //显示卡片数量
    public UILabel label;
    //卡片父容器
    public Transform cardParent;
    //模型父容器
    public Transform modelParent;
    //数量颜色
    public List<Color> qtyColor;

    void Start() {

    }

    void Update() {

    }


    //初始化卡片界面
    public void InitRewardView(GatchaTemplate gatcha) {

        //卡片奖励
        ShowReward(iconSprite, label, gatcha);
    }

    //显示卡片动画
    public void ShowCard() {

        //关掉模型
        modelParent.gameObject.SetActive(false);

        // Both parents must carry a TweenScale; GetComponent returns null otherwise and
        // InitAnimation fails on it.
        TweenScale modelTsScale = modelParent.GetComponent<TweenScale>();
        TweenScale cardTsScale = cardParent.GetComponent<TweenScale>();


        InitAnimation(modelTsScale);
        InitAnimation(cardTsScale);

        // The card tween runs forward from 0.001 to full scale, while the model tween is played in
        // reverse, from full scale back toward 0.001.
        cardTsScale.Play(true);
        modelTsScale.Play(false);
    }

    /// <summary>
    /// Gives both tweens the same 0.2 second range between a uniform scale of 0.001 and 1; the
    /// direction passed to Play then decides which end each one starts from.
    /// </summary>
    void InitAnimation(TweenScale ts)
    {
        ts.duration = 0.2f;

        ts.from = new Vector3(1, 1, 1) * 0.001f;

        ts.to = new Vector3(1, 1, 1) * 1f;

    }

    /// <summary>
    /// 显示模型/卡片等UI
    /// </summary>
    void ShowReward(UISprite sprite,UILabel label ,GatchaTemplate gatcha) {
        
        // The quality model is spawned before any branch runs, so every reward type, including the
        // fallback coin, gets one.
        InitQian(gatcha.quality);
        // Each branch both credits the reward and fills the sprite and label; coin and gem amounts
        // come straight from gatcha.qty.
        if (gatcha.gatchaType == GatchaType.Coin)
        {
            TempleData.Instance.AddResource(StoreType.Coin, gatcha.qty);
            label.text = gatcha.qty + " Coins";
            sprite.atlas = Resources.Load(Const.AtlasPath + "OutGmameUIAtlas", typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "temple-img26";
            sprite.MakePixelPerfect();
        }
        else if (gatcha.gatchaType == GatchaType.Gems)
        {
            TempleData.Instance.AddResource(StoreType.Gem, gatcha.qty);
            label.text = gatcha.qty + " Gems";
            sprite.atlas = Resources.Load(Const.AtlasPath + "OutGmameUIAtlas", typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "temple-img25";
            sprite.MakePixelPerfect();
        }
        else if (gatcha.gatchaType == GatchaType.LuckTaken)
        {
            // This branch credits gatcha.qty gems, matching the quantity shown in the label.
            TempleData.Instance.AddResource(StoreType.Gem, gatcha.qty);
            label.text = gatcha.qty + "LuckTaken";
            sprite.atlas = Resources.Load(Const.AtlasPath + "OutGmameUIAtlas", typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "temple-img25";
            sprite.MakePixelPerfect();
        }
        else if (gatcha.gatchaType == GatchaType.Ally)
        {
            kuang.gameObject.SetActive(true);
            kuang.transform.localPosition += new Vector3(0, 0, -3f);
            // The identified-ally set is copied into a list so one member can be picked by index.
            HashSet<int> monsterSet = TempleData.Instance.GetIdentifyAlly();
            Random ran = new Random();
            List<int> monsterList = new List<int>();
            foreach (int tmp in monsterSet)
            {
                monsterList.Add(tmp);
            }
            // If the set is empty, an error is logged and this fixed id is looked up instead.
            int index = 32000;
            if (monsterList.Count == 0)
            {
                OutLog.Instance.LogError("monsterList.Count == 0");
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound: with 4 allies r is 0 to
                // 3.
                int r = Random.Range(0, monsterList.Count);
                index = monsterList[r];
            }
            MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
            Monster monst = table.GetMonsterByid(index);
            sprite.atlas = Resources.Load(Const.AtlasPath + monst.atlasName, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = monst.spriteName;
            sprite.name = monst.spriteName;
            Debug.Log(monst.spriteName);
            sprite.MakePixelPerfect();
            label.text = "1 Ally";
            // Uniform scale of 90 and a -1 step on local z; like the frame's move, the step adds
            // up on repeated calls.
            sprite.transform.localScale = new Vector3(90, 90, 90);
            sprite.transform.localPosition += new Vector3(0, 0, -1f);
            // The in-memory collected count rises by one and a single pickup of this monster is
            // saved through CollectedMonster, with the database opened and closed around the call.
            monst.collectNum++;
            Dictionary<int, int> monsterIDDic = new Dictionary<int, int>();
            monsterIDDic.Add(monst.monsterID, 1);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CollectedMonster(monsterIDDic);
            DataBaseManager.instance.CloseDB();
        }
        else if (gatcha.gatchaType == GatchaType.Bomb) {
            kuang.gameObject.SetActive(true);
            kuang.transform.localPosition += new Vector3(0, 0, -3f);
            BombTable table = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
            // Bombs are drawn from the static unlocked-id set; with none unlocked the fixed id
            // 11100 is used.
            HashSet<int> unlockBombIDSet = BombTable.unlockBombIDSet;
            List<int> tempList = new List<int>();
            foreach (int tmp in unlockBombIDSet) {
                tempList.Add(tmp);
            }
            int bombID=0;
            if (tempList.Count == 0) {
                bombID = 11100;
            }
            else
            {
                bombID = tempList[Random.Range(0, tempList.Count)];
            }
            Bomb bomb = table.GetBombByID(bombID);
            Debug.LogWarning(bomb.bombAtlasName);
            sprite.atlas = Resources.Load(Const.AtlasPath + bomb.bombAtlasName, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = bomb.bombSpriteName;
            sprite.MakePixelPerfect();
            label.text = bomb.bombName;
            // The owned count rises on the table entry and the new total is written with
            // SaveBombData.
            bomb.own++;
            sprite.transform.localScale = new Vector3(90, 90, 90);
            sprite.transform.localPosition += new Vector3(0, 0, -1f);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SaveBombData(bomb.bombID,bomb.own);
            DataBaseManager.instance.CloseDB();
        }
        else {
            // Any other reward type falls back to granting a single coin.
            TempleData.Instance.AddResource(StoreType.Coin, 1);
            label.text = 1 + " Coins";
            sprite.atlas = Resources.Load(Const.AtlasPath + "OutGmameUIAtlas", typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = "temple-img26";
            sprite.MakePixelPerfect();
        }
        
        
        
    }

    /// <summary>
    /// Picks the prefab name and the quantity sprite colour from the quality, loads the prefab from
    /// Const.MonetizationPath and parents the instance to modelParent. For a quality other than
    /// green, blue or red, name stays null and the colour is left as it was.
    /// </summary>
    void InitQian(GatchaQuality qua)
    {
        string name = null;
        if (qua == GatchaQuality.Green)
        {
            name = "qiantong_green";
            qtySprite.color = qtyColor[0];
        }
        else if (qua == GatchaQuality.Blue)
        {
			name = "qiantong_blue";
            qtySprite.color = qtyColor[1];
        }
        else if (qua == GatchaQuality.Red)
        {
			name = "qiantong_red";
            qtySprite.color = qtyColor[2];
        }
        GameObject tmp = Instantiate(Resources.Load(Const.MonetizationPath + name)) as GameObject;
        // Assigning transform.parent keeps the world transform, so local position and scale are
        // set after it.
        tmp.transform.parent = modelParent;
        Transform tran = tmp.transform;
        tran.localPosition = new Vector3(0,0,0);
        tran.localScale = new Vector3(1, 1, 1)*240;
    }
}
