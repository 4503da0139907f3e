/*
 * Shows one achievement part of a portrait as revealed (white sprite, Lines hidden) or locked
 * (black sprite, Lines shown).
 */
using UnityEngine;

public class GateAchievementPortrait : MonoBehaviour
{
    public UILabel monsterNameLabel;
    public GameObject[] parts = new GameObject[3];





    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }





    public void showAchievementPart(int partIndex, bool isShow)
    {
        GameObject partGO = parts[partIndex];
        // Each part needs children named Sprite and Lines, and partIndex must be inside parts. The
        // sprite is made active and enabled in both cases, so only its tint changes.
        UISprite sprite = partGO.transform.Find("Sprite").GetComponent<UISprite>();
        sprite.gameObject.SetActive(true);
        sprite.enabled = true;
        GameObject lines = partGO.transform.Find("Lines").gameObject;
        
        
        if (isShow)
        {
            sprite.color = new Color(1, 1, 1);
            lines.SetActive(false);
        }
        else
        {
            sprite.color = new Color(0, 0, 0);
            lines.SetActive(true);
        }
    }
}
