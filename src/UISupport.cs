/*
 * Static UI helpers that load atlases and rarity shine prefabs from Resources, turn second counts
 * into localized duration text or mm:ss countdowns, and map rarity to a rim sprite name. The time
 * methods use the static fields h, m, s and d as scratch space, so every call overwrites them.
 */
using UnityEngine;

public class UISupport
{
    private static int h;
    private static int m;
    private static int s;
    private static int d;

    private static string shinePath = "Profabs/Shine_VFX/";
    /// <summary>
    /// 根据图集的名字获取图集
    /// </summary>
    /// <param name="atlasName">图集名字</param>
    public static UIAtlas GetAtlasByName(string atlasName)
    {
        // Atlases are looked up under "UIAtlas/". The result is null if nothing of type UIAtlas is
        // found at that path.
        atlasName = "UIAtlas/" + atlasName;
        UIAtlas altas = UnityEngine.Resources.Load(atlasName, typeof(UIAtlas)) as UIAtlas;
        return altas;
    }

    public static GameObject GetRarityShinePrefab(int rarity)
    {
        // Only rarities 3, 4 and 5 load a shine prefab. Rarities 1, 2 and 6, and any other value,
        // return null.
        if (rarity == 1)
        {
            return null;
        }
        else if (rarity == 2)
        {
            return null; 
        }
        else if (rarity == 3)
        {
            return UnityEngine.Resources.Load(shinePath + "VFX_Shine_Blue", typeof(GameObject)) as GameObject;
        }
        else if (rarity == 4)
        {
            return UnityEngine.Resources.Load(shinePath + "VFX_Shine_Purple", typeof(GameObject)) as GameObject;
        }
        else if (rarity == 5)
        {
            return UnityEngine.Resources.Load(shinePath + "VFX_Shine_Red", typeof(GameObject)) as GameObject;
        }
        else if (rarity == 6)
        {
            return null;
        }
        return null;
    }
    /// <param name="seconds">时间（秒）</param>
    public static string GetTimeString(int seconds)
    {
        string timeString = string.Empty;
        // Under one hour, 125 gives m=2, s=5, passed as "02" and "05". Under a day, 3725 becomes
        // 62 minutes, so h=1, m=2, and the leftover 5 seconds are dropped.
        if (seconds < 60 * 60)//小于1小时
        {
            s = seconds % 60;//求余求分钟的剩余秒数
            m = seconds / 60;//计算出分钟数

            timeString = TextLocalization.GetText("Tuto_MinuteSecond_Action", m.ToString("D2"), s.ToString("D2"));
        }
        else if (seconds < 60 * 60 * 24)//小于1天
        {
            seconds = seconds / 60;//换算成分钟数
            m = seconds % 60;//求余求小时的剩余分钟数
            h = seconds / 60;//计算出小时数

            timeString = TextLocalization.GetText("Tuto_HourMinute_Action", h.ToString("D2"), m.ToString("D2"));
        }
        else
        {
            // 90000 seconds becomes 25 hours, so d=1 and h=1. The day count is not zero-padded,
            // and leftover minutes are dropped.
            seconds = seconds / 60 / 60;//换算成小时数
            h = seconds % 24;//求余求天的剩余小时数
            d = seconds / 24;//计算出天数

            timeString = TextLocalization.GetText("Tuto_DayHour_Action", d.ToString(), h.ToString("D2"));
        }

        return timeString;
    }

    /// <param name="seconds">时间（秒）</param>
    public static string GetTimeCountDownString(int seconds)
    {
        // Hours are not split out, so 3725 gives "62:05". Minutes can run past two digits.
        s = seconds % 60;//求余求分钟的剩余秒数
        m = seconds / 60;//计算出分钟数

        return string.Format("{0}:{1}", m.ToString("D2"), s.ToString("D2"));//以2位数对齐
    }

    public static string GetSpriteNameByRarity(int rrt)
    {
        string spName = string.Empty;
        // Rarities 1 to 6 map to grey, green, blue, purple, red and gold rims. Any other value
        // returns an empty string.
        switch(rrt)
        {
            case 1:
                spName = "UI_Rim_Grey";
                break;
            case 2:
                spName = "UI_Rim_Green";
                break;
            case 3:
                spName = "UI_Rim_Blue";
                break;
            case 4:
                spName = "UI_Rim_Purple";
                break;
            case 5:
                spName = "UI_Rim_Red";
                break;
            case 6:
                spName = "UI_Rim_Gold";
                break;
        }
        return spName;
    }
}
