/*
 * Fills one monster entry of a level introduction with icon and rim sprite names. When a boss
 * marker object is assigned, it shows that marker only for bosses.
 */
using UnityEngine;

public class LevelIntroductionOfMonsterView : MonoBehaviour 
{
    public UISprite monsterIcon;
    public UISprite monsterRim;
    public GameObject bossMark;


    public void SetMonsterInfo(string monsterIconName, string monsterRimName, bool isBoss = false)
    {
        monsterIcon.spriteName = monsterIconName;
        monsterRim.spriteName = monsterRimName;

        if(bossMark != null)
        {
            bossMark.SetActive(isBoss);
        }
    }
}
