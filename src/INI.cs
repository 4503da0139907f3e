/*
 * Loads configuration and table data and drives a few hero display components. An INI file is
 * copied from StreamingAssets into the temporary cache, read back and parsed into INIData, a list
 * of named sections whose key/value dictionaries the typed getters search in file order; the
 * result goes to a callback on a later frame. Two tab-separated tables load from Resources text
 * assets: animation rows grouped into packs by runs of equal id, and equipment rows whose level,
 * cost and stat values come from a four-term formula of level and star. HeroWeaponCtrl reads an
 * equipment row's star from that table to pick which weapon model to create. The other components
 * replay a level-up effect and keep a UI time bar over a world object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// 沙箱界面读取INI文件
/// </summary>
public class INI : UnityEngine.MonoBehaviour
{
    private static INI mInstance;
    public static INI Instance
    {
        get
        {
            if (mInstance == null)
            {
                // On first use, or once the previous object has been destroyed (Unity's overloaded
                // equality then reports null), a new GameObject named after the type gets this
                // component, so callers never need one placed in the scene.
                GameObject runObj = new GameObject(typeof(INI).ToString());
                mInstance = runObj.AddComponent<INI>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 读取INI文件
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="finishCallBack">回调</param>
    public void ReadINI(string fileName, objectDelegate finishCallBack)
    {
        // The work runs as a coroutine on the singleton, so finishCallBack fires on a later frame
        // and never before ReadINI returns; it receives the parsed INIData, or null if either load
        // fails.
        StartCoroutine(DoReadINI(fileName, finishCallBack));
    }

    private IEnumerator DoReadINI(string fileName, objectDelegate finishCallBack)
    {
        //删除以前的
        var _path = Application.temporaryCachePath + "/" + fileName;
        // Any cached copy is deleted first, so each read copies the file again from
        // StreamingAssets and changes made to the cached file do not last.
        if (File.Exists(_path))
        {
            File.Delete(_path);
            Debug.Log("-------------delete Configuration.txt is OK--------------");
        }

        //从StreamingAssets中拷贝到temporaryCachePath
        if (!File.Exists(_path))
        {
            WWW www;
            www = new WWW(Const.streamingAssetsPath + fileName);
            // Yielding the WWW suspends the coroutine until the download finishes; error is empty
            // on success.
            yield return www;
            // On a copy failure finishCallBack receives null.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (finishCallBack != null)
                    finishCallBack(null);
                yield break;
            }
            // The raw bytes are written unchanged to the cache path, built the same way as _path.
            FileStream fs = File.OpenWrite(Application.temporaryCachePath + "/" + fileName);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();
        }
        INIData ini = new INIData();
        INISectionData section = null;

        //从temporaryCachePath读取文件
        var www1 = new WWW(Const.wwwPrefix + _path);
        yield return www1;
        if (!string.IsNullOrEmpty(www1.error))
        {
            if (finishCallBack != null)
                finishCallBack(null);
            yield break;
        }
        MemoryStream ms = new MemoryStream(www1.bytes);
        // StreamReader honours a byte-order mark and otherwise decodes the bytes as UTF-8.
        StreamReader sr = new StreamReader(ms);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            //空行和以';'开头的都为注释行
            if (line.Length == 0 || line.StartsWith(";"))
                continue;
            // A header must start with '[' in column one. After trimming, '[Audio]' gives the name
            // 'Audio'; '[Audio' is dropped without changing the current section, so the keys after
            // it still go to the previous one.
            if (line.StartsWith("["))
            {
                line = line.Trim();
                if (line.EndsWith("]"))
                {
                    section = new INISectionData();
                    ini.sections.Add(section);
                    section.name = line.Substring(1, line.Length - 2);
                }
                continue;
            }
            // Key lines before the first valid header have no section and are discarded.
            if (section == null)
                continue;
            // Splitting into at most two parts keeps later '=' in the value: 'path=a=b' gives key
            // 'path' and value 'a=b'. A line without '=' yields one part and is skipped.
            string[] pair = line.Split(new char[] { '=' }, 2);
            if (pair.Length < 2)
                continue;
            string key = pair[0].Trim();
            object value = ParseStringValue(pair[1].Trim());
            // When a key repeats inside one section the first value wins; the same key in
            // different sections is stored in each.
            if (!section.dic.ContainsKey(key))
                section.dic.Add(key, value);
        }
        //执行callback
        if (finishCallBack != null)
            finishCallBack(ini);
    }

    /// <summary>
    /// Returns the trimmed text unchanged, so every value DoReadINI stores is a string.
    /// </summary>
    private static object ParseStringValue(string s)
    {
        return s;
    }

    /// <summary>
    /// The GameObject is destroyed at the end of the frame, after which Instance builds a new
    /// loader.
    /// </summary>
    public static void DestroyInstance()
    {
        if (mInstance != null)
        {
            Destroy(mInstance.gameObject);
        }
    }
}


/// <summary>
///     INI内容的整体结构
/// </summary>
public class INIData
{
    /// <summary>
    /// Sections in file order. Names can repeat, since DoReadINI adds one entry per header, and
    /// every lookup below returns the first match in this order.
    /// </summary>
    public List<INISectionData> sections = new List<INISectionData>();

    /// <summary>
    ///     判断section是否存在,以section的名字为索引
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsContainsSection(string name)
    {
        // Section names are compared with ordinal, case-sensitive string equality.
        foreach (INISectionData s in sections)
            if (s.name == name)
                return true;
        return false;
    }

    /// <summary>
    ///     判断key是否在当前ini文件中存在,不管在哪个section，存在了就算成功
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsContainsKey(string key)
    {
        foreach (INISectionData s in sections)
            if (s.dic.ContainsKey(key))
                return true;
        return false;
    }

    /// <summary>
    ///     指定的section中是否存在对应的key
    /// </summary>
    /// <param name="key"></param>
    /// <param name="section"></param>
    /// <returns></returns>
    public bool IsContainsKeyInSection(string key, string section)
    {
        //依次查找section
        foreach (INISectionData s in sections)
        {
            //如果在找到的区域里查找key存在
            if (s.name == section)
                if (s.dic.ContainsKey(key))
                    return true;
        }
        return false;
    }

    /// <summary>
    ///     通过字符串查找得到ini里的值,可以指定区域段(靠这里传参)
    /// </summary>
    /// <param name="key">查找的key</param>
    /// <param name="sectionName">指定区域段</param>
    /// <returns></returns>
    public object GetValueByKey(string key, string sectionName = null)
    {
        // With sectionName null, the first section in file order that holds the key wins;
        // otherwise only sections with exactly that name are searched. A missing key gives null,
        // which looks the same as a stored null.
        foreach (INISectionData s in sections)
        {
            if (sectionName == null)
            {
                if (s.dic.ContainsKey(key))
                    return s.dic[key];
            }
            else if (s.name == sectionName)
            {
                if (s.dic.ContainsKey(key))
                    return s.dic[key];
            }
        }
        return null;
    }

    /// <summary>
    ///     通过字符串查找得到ini里的值,可以指定区域段(靠这里传参)
    /// </summary>
    /// <param name="key">查找的key</param>
    /// <param name="sectionName">指定区域段</param>
    /// <returns></returns>
    public string GetStringByKey(string key, string sectionName = null)
    {
        // Only string values count: a non-string value under the key is passed over and the search
        // continues in later sections. The result is an empty string when nothing matches. Values
        // loaded by DoReadINI are always strings.
        string res = string.Empty;
        foreach (INISectionData s in sections)
        {
            if (sectionName == null)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is string)
                    return s.dic[key] as string;
            }
            else if (s.name == sectionName)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is string)
                    return s.dic[key] as string;
            }
        }
        return res;
    }

    public int GetIntByKey(string key, string sectionName = null)
    {
        // Only values boxed as int match; a stored string such as "5" is not converted, and 0 is
        // returned when no int value is found.
        int res = 0;
        foreach (INISectionData s in sections)
        {
            if (sectionName == null)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is int)
                    return (int)s.dic[key];
            }
            else if (s.name == sectionName)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is int)
                    return (int)s.dic[key];
            }
        }
        return res;
    }

    public float GetFloatByKey(string key, string sectionName = null)
    {
        // Needs a boxed float exactly; a boxed int or double fails the 'is float' test, and 0 is
        // returned if nothing matches.
        float res = 0;
        foreach (INISectionData s in sections)
        {
            if (sectionName == null)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is float)
                    return (float)s.dic[key];
            }
            else if (s.name == sectionName)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is float)
                    return (float)s.dic[key];
            }
        }
        return res;
    }

    public bool GetBoolByKey(string key, string sectionName = null)
    {
        // Needs a boxed bool; false is returned both for a stored false and for no match.
        bool res = false;
        foreach (INISectionData s in sections)
        {
            if (sectionName == null)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is bool)
                    return (bool)s.dic[key];
            }
            else if (s.name == sectionName)
            {
                if (s.dic.ContainsKey(key) && s.dic[key] is bool)
                    return (bool)s.dic[key];
            }
        }
        return res;
    }
}

/// <summary>
///     记录了INI中一段的内容
/// </summary>
public class INISectionData
{
    /// <summary>
    ///     此段数据的名字
    /// </summary>
    public string name;

    /// <summary>
    ///     此段对应的字典
    /// </summary>
    public Dictionary<string, object> dic = new Dictionary<string, object>();
}
/// <summary>
/// 人物动作表结构
/// </summary>
public class CharacterAnim
{
    /// <summary>
    /// 动作表ID
    /// </summary>
    public int id;

    /// <summary>
    /// 动作数组
    /// </summary>
    public string[] animNames;

    /// <summary>
    /// 播放模式 默认Once
    /// </summary>
    public bool isLoop;


}

/// <summary>
/// 人物动作包结构
/// </summary>
public class CharacterAnimPack
{
    public int id;

    public List<CharacterAnim> anims = new List<CharacterAnim>();
}
/// <summary>
/// 动作表
/// </summary>
public class CharacterAnimTable : TableBase
{
    /// <summary>
    /// Rows in file order as parsed; LoadTable then groups them into alltablePackList.
    /// </summary>
    private List<CharacterAnim> alltableList = new List<CharacterAnim>();
    private List<CharacterAnimPack> alltablePackList = new List<CharacterAnimPack>();

    public List<CharacterAnim> GetTableList()
    {
        return alltableList;
    }

    /// <summary>
    /// 找包
    /// </summary>
    /// <returns></returns>
    public List<CharacterAnim> GetAnimsByID(int id)
    {

        CharacterAnimPack pack = null;

        // Linear scan that takes the first pack with this id; null means the table has no rows for
        // it.
        foreach (var VARIABLE in alltablePackList)
        {
            if (VARIABLE.id == id)
            {
                pack = VARIABLE;
                break;
            }
        }

        if (pack != null)
        {
            // The pack's own list is returned, so a caller that changes it changes the table.
            return pack.anims;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// 在包里随机选择一个
    /// </summary>
    /// <returns></returns>
    public CharacterAnim GetRandomAnim(int id)
    {

        CharacterAnimPack pack = null;

        foreach (var VARIABLE in alltablePackList)
        {
            if (VARIABLE.id == id)
            {
                pack = VARIABLE;
                break;
            }
        }

        if (pack != null)
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count-1. Each pack has at least one anim because it is created together with its
            // first row.
            return (pack.anims[UnityEngine.Random.Range(0, pack.anims.Count)]);
        }
        else
        {
            return null;
        }
    }


    public override void LoadTable()
    {
        // abe, used by TableBase, names both the resource under Const.TextTableConfigPath and the
        // prefix of error logs.
        abe = "CharacterAnimTable";
        string ptah = Const.TextTableConfigPath + abe;
        var tf = (TextAsset)Resources.Load(ptah, typeof(TextAsset));
        var content = tf.text;

        UserDataUpdater.instance.JumpTableMD5Error(abe, content);
        var tableData = new CharacterAnim();

        string[] split;
        var lineSplit = new[] { "\t" };
        var splitParam = new[] { "," };

        using (StringReader sr = new StringReader(content))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // Only lines starting with "//" are skipped; a blank line makes int.Parse throw,
                // so it is logged as an error and not added.
                if (line.StartsWith("//"))
                    continue;
                tableData = new CharacterAnim();

                try
                {
                    split = line.Split(lineSplit,
                        System.StringSplitOptions.None);
                    // Columns are tab separated: id, a comma-separated list of anim names, and a
                    // loop flag where any nonzero integer means loop. A row with fewer than three
                    // columns throws and is logged and skipped.
                    tableData.id = int.Parse(split[0]);
                    tableData.animNames = split[1].Split(splitParam, StringSplitOptions.None);
                    tableData.isLoop = (int.Parse(split[2]) == 0) ? false : true;

                    alltableList.Add(tableData);
                }
                catch (Exception ex)
                {
                    // tableData is new for each line, so the logged id is 0 when the id column
                    // itself failed to parse.
                    OutLog.Instance.LogError(this.abe + " has exception Id" + tableData.id + " - " + ex.Message);
                }
            }
        }



        #region 打包

        // Packs come from runs of equal ids in file order: ids 1,1,2,1 give three packs (1 with
        // two anims, 2, then 1 again), and lookups by id only reach the first pack with that id.
        int curPackID = -1;
        var curPack = new CharacterAnimPack();

        for (int i = 0; i < alltableList.Count; i++)
        {
            // -1 marks that no pack is open yet, so the first row always opens one.
            if (curPackID == -1)
            {
                curPackID = alltableList[i].id;
                curPack = new CharacterAnimPack();
                curPack.id = curPackID;
                curPack.anims.Add(alltableList[i]);
                alltablePackList.Add(curPack);
            }
            else
            {
                if (alltableList[i].id == curPackID)
                {
                    curPack.anims.Add(alltableList[i]);
                }
                else
                {
                    curPackID = alltableList[i].id;
                    curPack = new CharacterAnimPack();
                    curPack.id = curPackID;
                    curPack.anims.Add(alltableList[i]);
                    alltablePackList.Add(curPack);
                }
            }
        }
        #endregion
    }
}
/// <summary>
/// Shows one weapon model under tf_WeaponParent for the hero in heroID. The weapon comes from the
/// hero's equipment or from an explicit id, and its id is offset by the equipment row's star.
/// </summary>
public class HeroWeaponCtrl : MonoBehaviour
{
    public int heroID = 0;
    public Transform tf_WeaponParent;
    private int heroweaponId;
    /// <summary>
    /// Static, so the first Awake fills it and every instance shares it: each of four heroIDs maps
    /// to its three base weapon ids.
    /// </summary>
    private static Dictionary<int, int[]> heroWeaponDic;
    /// <summary>
    /// Weapon id to prefab name under weaponModelPath; an id missing here cannot be shown.
    /// </summary>
    private static Dictionary<int, string> weaponNameDic;
    private GameObject gobj_Weapon;
    /// <summary>
    /// Id of the weapon shown now, after the star offset; 0 until the first model is created.
    /// </summary>
    private int mCurWeapon;
    private string weaponModelPath = "profabs/Weapons/";
    private static HeroTable heroTable;

    private void Awake()
    {
        // heroweaponId starts at 0 and only UpdateWeapon changes it, and only for the four heroIDs
        // it handles.
        heroweaponId = 0;
        if (heroTable == null)
        {
            heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
        }

        if (heroWeaponDic == null)
        {
            heroWeaponDic = new Dictionary<int, int[]>();
            heroWeaponDic.Add(10100, new int[] { 2101, 2102, 2103 });
            heroWeaponDic.Add(10200, new int[] { 2201, 2202, 2203 });
            heroWeaponDic.Add(10300, new int[] { 2301, 2302, 2303 });
            heroWeaponDic.Add(10500, new int[] { 2401, 2402, 2403 });
        }

        if (weaponNameDic == null)
        {
            weaponNameDic = new Dictionary<int, string>();
            weaponNameDic.Add(2101, "monkeyking01_weapon");
            weaponNameDic.Add(2102, "monkeyking03_weapon");
            weaponNameDic.Add(2103, "monkeyking04_weapon");
            weaponNameDic.Add(2201, "pigsy01_weapon");
            weaponNameDic.Add(2202, "pigsy02_weapon");
            weaponNameDic.Add(2203, "pigsy03_weapon");
            weaponNameDic.Add(2301, "Sandy00_weapon");
            weaponNameDic.Add(2302, "Sandy02_weapon");
            weaponNameDic.Add(2303, "Sandy03_weapon");
            weaponNameDic.Add(2401, "sanzang_weapon");
            weaponNameDic.Add(2402, "Sanzhang02_weapon");
            weaponNameDic.Add(2403, "Sanzhang03_weapon");
        }

        // heroID is read here, so it must be set before Awake and be a key of heroWeaponDic;
        // otherwise the dictionary indexers in UpdateWeapon throw.
        UpdateWeapon();
    }




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void SetWeapon(int weaponID)
    {
        //根据配表确定武器升星外观等级

        try
        {
            // The equipment row is looked up by heroweaponId, not by weaponID. If the table or row
            // is missing, the exception is caught and weaponID keeps its base value.
            var table = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
            var equipitem = new HeroEquipment();
            equipitem = table.allTableDic[heroweaponId];
            {
                // Star 2 adds one and star 3 adds two: base 2201 with star 3 becomes 2203. Any
                // other star leaves the id unchanged.
                switch (equipitem.star)
                {
                    case 1:
                        break;
                    case 2:
                        weaponID = weaponID + 1;
                        break;
                    case 3:
                        weaponID = weaponID + 2;
                        break;
                }
            }
        }
        catch
        {

        }




        // When the id has no prefab name nothing changes, not even mCurWeapon.
        var weaponIns = GetWeaponInstance(weaponID);
        if (weaponIns != null)
        {
            if (gobj_Weapon != null)
            {
                // The old model is destroyed only after a new one exists, so a failed lookup keeps
                // the current weapon.
                Destroy(gobj_Weapon);
            }
            gobj_Weapon = weaponIns;
            var tf = gobj_Weapon.transform;
            // Reparenting keeps the world pose, so the local values are then reset to place the
            // model exactly at tf_WeaponParent's origin, rotation and scale.
            tf.parent = tf_WeaponParent;
            tf.localPosition = Vector3.zero;
            tf.localRotation = Quaternion.identity;
            tf.localScale = Vector3.one;
            mCurWeapon = weaponID;
        }
    }

    private GameObject GetWeaponInstance(int weaponID)
    {
        if (weaponNameDic.ContainsKey(weaponID))
        {
            // Each call makes a new instance; SetWeapon takes ownership of it and destroys the one
            // it replaces.
            return Instantiate(Resources.Load<GameObject>(weaponModelPath + weaponNameDic[weaponID])) as GameObject;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// 更新武器
    /// </summary>
    /// <param name="weaponID">-1代表找背包</param>
    public void UpdateWeapon(int weaponID = -1)
    {

        // Maps heroID to the equipment row id that SetWeapon reads; for example 10500 maps to 104.
        // Any other heroID keeps the previous value.
        switch (heroID)
        {
            case 10100:
                {
                    heroweaponId = 101;
                    break;
                }
            case 10200:
                {
                    heroweaponId = 102;
                    break;
                }
            case 10300:
                {
                    heroweaponId = 103;
                    break;
                }
            case 10500:
                {
                    heroweaponId = 104;
                    break;
                }
        }

        //配的武器
        if (weaponID == -1)
        {
            int equippedWeapon = 0;
            if (heroTable != null)
            {
                // The hero's equipment ids are checked against its three base weapon ids; if
                // several match, the last one found wins.
                foreach (var VARIABLE in heroTable.GetEquipmentsByHeroUnitID(heroID))
                {
                    foreach (var VARIABLE2 in heroWeaponDic[heroID])
                    {
                        if (VARIABLE == VARIABLE2)
                        {
                            equippedWeapon = VARIABLE;
                        }
                    }
                }
            }

            if (equippedWeapon == 0)
            {
                // With no matching equipment, or no hero table, the hero's first weapon id is
                // used.
                equippedWeapon = heroWeaponDic[heroID][0];
            }

            if (equippedWeapon != mCurWeapon)
            {
                SetWeapon(equippedWeapon);
            }
        }
        else
        {
            if (weaponID != mCurWeapon)
            {

                // An explicit id is applied only if it is one of this hero's three base ids; any
                // other id is ignored.
                foreach (var VARIABLE in heroWeaponDic[heroID])
                {
                    if (VARIABLE == weaponID)
                    {
                        SetWeapon(weaponID);
                        break;
                    }
                }


            }
        }

    }
}
/// <summary>
/// Plays the level-up effect object for two seconds, but not while the transform dialog is showing.
/// </summary>
public class LevelUpEffect : MonoBehaviour
{
    public GameObject gobj_LevelUpEffect;
    public GameObject gobj_TransFormDialog;

    private void Update()
    {
        // Pressing A also starts the effect.
        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayEffect();
        }
    }

    public void PlayEffect()
    {
        // A running DoEffect is stopped first, so replaying restarts the two-second timer. This
        // also happens while the dialog is open, and an effect already shown then stays active.
        StopAllCoroutines();
        if (!gobj_TransFormDialog.activeSelf)
            StartCoroutine(DoEffect());
    }

    private IEnumerator DoEffect()
    {
        gobj_LevelUpEffect.SetActive(false);
        // Yielding a non-null value waits one frame, so the object is inactive for a frame before
        // it is enabled again.
        yield return 1;
        gobj_LevelUpEffect.SetActive(true);
        yield return new WaitForSeconds(2f);
        gobj_LevelUpEffect.SetActive(false);
    }
}
/// <summary>
/// One growing stat of an equipment row; HeroEquipment.Upgrade fills grow and value.
/// </summary>
public class LevelUpProperty
{
    /// <summary>
    /// Names must match the property column text exactly, since HeroEquipmentTable parses it with
    /// Enum.Parse.
    /// </summary>
    public enum PropertyType
    {
        HP,
        ATK,
        REGEN
    }

    public string name;
    public PropertyType type;
    /// <summary> 基础数值  HP/递归次数(突破次数)</summary>
    public float basicValue;
    /// <summary> 基础成长  每次升级成长的数值 </summary>
    public float basicGrow;
    /// <summary> 基础成长 不同星级的系数 </summary>
    public float[] growZoomByStar;
    /// <summary> 成长 </summary>
    public float grow;
    /// <summary> 数值   </summary>
    public float value;
}
/// <summary>
/// 灵泉装备
/// </summary>
public class HeroEquipment
{
    /// <summary>
    /// Key of the row in HeroEquipmentTable.allTableDic.
    /// </summary>
    public int id;

    /// <summary> 最大星级 </summary>
    public int maxStar;

    /// <summary> 每个星级最大等级 Calc: a(star^ b) + c(star)+d</summary>
    public float[] maxLeveByStar;

    /// <summary> 成长所需道具类型 </summary>
    public string levelUpItem;

    /// <summary> 升级所需金额 </summary>
    public float[] levelUpCost;

    /// <summary> 突破所需道具类型 </summary>
    public string starUpItem;

    /// <summary> 突破所需价格 </summary>
    public float[] starUpCost;

    /// <summary>
    /// Each of the three text arrays has three entries: equipName comes from columns 14-16,
    /// equipSript from 11-13 and equipInfo from 17-19.
    /// </summary>
    public string[] equipName = new string[3];

    public string[] equipSript = new string[3];

    public string[] equipInfo = new string[3];

    /// <summary>
    /// level and star are the current state, set through Upgrade; SaveEquipmentDataToDB writes them
    /// back.
    /// </summary>
    public int level;


    public int star;

    /// <summary> 当前英雄最大等级 </summary>
    public int curMaxLevel;

    /// <summary> 当前等级所需价格 </summary>
    public float curLevelUpCost;

    /// <summary> 当前星级突破所需价格 </summary>
    public float curStarUpCost;

    public List<LevelUpProperty> propertyList = new List<LevelUpProperty>();

    /// <summary>
    /// Recomputes every derived value from level and star. Example: growZoomByStar 1/2/0/10 at star
    /// 2 gives 1*2^2 + 0*2 + 10 = 14; with basicGrow 5, grow is 70, and at level 3 value is
    /// basicValue + 70*2. At level 1 value equals basicValue.
    /// </summary>
    public void Upgrade(int level, int star)
    {
        this.level = level;
        this.star = star;
        // The int cast truncates, so a formula result of 14.9 gives a maximum level of 14.
        curMaxLevel = (int)Calc(star, maxLeveByStar);
        curLevelUpCost = Calc(level, levelUpCost);
        curStarUpCost = Calc(star, starUpCost);
        foreach (var lup in propertyList)
        {
            lup.grow = lup.basicGrow * Calc(star, lup.growZoomByStar);
            lup.value = lup.basicValue + lup.grow * (level - 1);
        }
    }

    /// <summary>
    /// Returns the first property of the given type, or null if there is none.
    /// </summary>
    public LevelUpProperty GetProperty(LevelUpProperty.PropertyType type)
    {
        foreach (var lup in propertyList)
        {
            if (lup.type == type)
                return lup;
        }
        return null;
    }

    /// <summary>
    /// Evaluates a*seed^b + c*seed + d from the first four entries; an array shorter than four
    /// throws, and further entries are ignored.
    /// </summary>
    private float Calc(float _seed, float[] _params)
    {
        return (_params[0]) * Mathf.Pow(_seed, _params[1]) + _params[2] * _seed + _params[3];
    }




}

/// <summary>
/// 灵泉系统道具表
/// </summary>
public class HeroEquipmentTable : TableBase
{
    /// <summary>
    /// Rows by id. LoadTable adds each row once; a duplicate id makes Add throw, so the later row
    /// is logged and dropped.
    /// </summary>
    public Dictionary<int, HeroEquipment> allTableDic = new Dictionary<int, HeroEquipment>();

    /// <summary> 将"2/1/6/8"这种可能的字符串转换为float[4]</summary>
    private float[] ToFloatArray(string s)
    {
        // Each '/' part goes through ParseFloat; the array length follows the text, so Calc needs
        // at least four parts.
        string[] ss = s.Trim().Split('/');
        float[] tmp = new float[ss.Length];
        for (int i = 0; i < ss.Length; i++)
        {
            tmp[i] = ParseFloat(ss[i]);
        }
        return tmp;
    }

    /// <summary>
    /// Applies saved level and star to loaded rows; ids not in the table are ignored.
    /// </summary>
    public void UpdateEquipmentsLevelData(List<DBHeroEquipmentData> dataList)
    {
        foreach (var data in dataList)
        {
            if (allTableDic.ContainsKey(data.id))
            {
                allTableDic[data.id].Upgrade(data.level, data.star);
            }
        }
    }

    /// <summary>
    /// Pass needOpenDB false when the caller already holds the database open; this method then
    /// neither opens nor closes it. An unknown id writes nothing, but the open and close still
    /// happen.
    /// </summary>
    public void SaveEquipmentDataToDB(int id, bool needOpenDB = true)
    {
        if (needOpenDB)
            DataBaseManager.instance.OpenDB();
        if (allTableDic.ContainsKey(id))
        {
            var data = new DBHeroEquipmentData();
            data.id = id;
            data.level = allTableDic[id].level;
            data.star = allTableDic[id].star;
            DataBaseManager.instance.SaveHeroEquipmentData(data);
        }
        if (needOpenDB)
            DataBaseManager.instance.CloseDB();
    }

    public override void LoadTable()
    {
        abe = "HeroEquipmentTable";
        string ptah = Const.TextTableConfigPath + abe;
        var tf = (TextAsset)Resources.Load(ptah, typeof(TextAsset));
        var content = tf.text;
        UserDataUpdater.instance.JumpTableMD5Error(abe, content);
        using (StringReader sr = new StringReader(content))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                if (line.StartsWith("//"))
                    continue;
                var lv = new HeroEquipment();
                try
                {
                    // Columns: 0 id, 1 maxStar, 2, 4 and 6 formula arrays for maximum level,
                    // level-up cost and star-up cost, 3 and 5 item names, 7-10 one property, 11-19
                    // the three text arrays. A row with fewer than 20 columns throws and is
                    // skipped.
                    string[] split = line.Split(new[] { "\t" }, StringSplitOptions.None);
                    lv.id = int.Parse(split[0]);
                    lv.maxStar = int.Parse(split[1]);
                    lv.maxLeveByStar = ToFloatArray(split[2]);
                    lv.levelUpItem = split[3];
                    lv.levelUpCost = ToFloatArray(split[4]);
                    lv.starUpItem = split[5];
                    lv.starUpCost = ToFloatArray(split[6]);
                    lv.equipSript[0] = split[11];
                    lv.equipSript[1] = split[12];
                    lv.equipSript[2] = split[13];
                    lv.equipName[0] = split[14];
                    lv.equipName[1] = split[15];
                    lv.equipName[2] = split[16];
                    lv.equipInfo[0] = split[17];
                    lv.equipInfo[1] = split[18];
                    lv.equipInfo[2] = split[19];
                    // Starting at 7 with step 4 and the bound i + 4 <= 11, the loop runs only for
                    // i = 7, so each row yields at most one property; an empty name column leaves
                    // the list empty.
                    for (int i = 7; i + 4 <= 11; i += 4)
                    {
                        if (string.IsNullOrEmpty(split[i]))
                            break;
                        var lup = new LevelUpProperty();
                        lup.name = split[i];
                        // Enum.Parse is case-sensitive here, so the column must read exactly HP,
                        // ATK or REGEN, or the row is logged and skipped.
                        lup.type = (LevelUpProperty.PropertyType)System.Enum.Parse(typeof(LevelUpProperty.PropertyType), split[i]);
                        lup.basicValue = ParseFloat(split[i + 1]);
                        lup.basicGrow = ParseFloat(split[i + 2]);
                        lup.growZoomByStar = ToFloatArray(split[i + 3]);
                        lv.propertyList.Add(lup);
                    }
                    // Level 1 and star 1 set the derived values before UpdateEquipmentsLevelData
                    // applies any saved data.
                    lv.Upgrade(1, 1);

                    allTableDic.Add(lv.id, lv);
                }
                catch
                {
                    // lv is new for each line, so a failed id parse logs id 0.
                    OutLog.Instance.LogError(this.abe + " has exception Id" + lv.id);
                }
            }
        }
    }
}
/// <summary>
/// Keeps a UI time bar drawn at this object's screen position.
/// </summary>
public class GraveStoneFXCtrl : MonoBehaviour
{
    [HideInInspector]
    public Transform TF;

    private UISlider mTimeBar;
    private Transform mTimeBarTF;

    private Camera mCamera;
    private float mUIZoom;

    private void Awake()
    {
        TF = this.transform;
        // The bar is created as a separate UI object under the scene object named Anchor_BL, not
        // as a child of this one; that object must exist when Awake runs.
        GameObject obj = Resources.Load("profabs/InGame/TimeBar_GraveStone") as GameObject;
        GameObject ins = Instantiate(obj) as GameObject;
        mTimeBar = ins.GetComponent<UISlider>();
        mTimeBarTF = ins.transform;
        mTimeBarTF.parent = GameObject.Find("Anchor_BL").transform;
        mTimeBarTF.localScale = Vector3.one;
    }

    private void Start()
    {
        // The camera and scale factor are read once; a later change of Screen.height is not picked
        // up.
        mCamera = IsoManager.Instance.IsoCamera;
        // With a screen height of 1080 the factor is 720/1080, about 0.667.
        mUIZoom = 720f / Screen.height;
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate so it uses positions after this frame's Update calls. The screen
        // point, in pixels from the bottom-left, is scaled by mUIZoom: (300, 540) on a
        // 1080-pixel-high screen becomes (200, 360). Depth is zeroed so only x and y set the local
        // position under the anchor.
        Vector3 uiv3SumPos = mCamera.WorldToScreenPoint(TF.position) * mUIZoom;
        uiv3SumPos.z = 0;
        mTimeBarTF.localPosition = uiv3SumPos;
    }

    public void SetTimeBarValue(float value)
    {
        mTimeBar.value = value;
    }

    public void DestroyTimeBar()
    {
        // The bar is outside this object's hierarchy, so it has to be destroyed here explicitly
        // rather than with this object.
        Destroy(mTimeBarTF.gameObject);
    }
}
