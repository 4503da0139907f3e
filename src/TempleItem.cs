/*
 * One temple menu button: it holds its item data, shows the localized item name, and switches its
 * background sprite and text colour between selected and unselected.
 */
using UnityEngine;

public class TempleItem : MonoBehaviour
{
    public int itemIndex;

    private TempleItemTemplate itemData;

    public UILabel label;
    public UISprite bgSprite;
    

    void Start()
    {
    }

    void Update()
    {

    }

    public void InitItemButton(TempleItemTemplate itemData)
    {
        this.itemData = itemData;
        label.text = TextLocalization.GetText(itemData.itemName);
        
    }

    public void SelectedStatus(bool yes)
    {    
            
        bgSprite.spriteName = yes ? "temple-img22s" : "temple-img22";
        // Selected text is a pale yellow; unselected text is a uniform grey at about 36%
        // brightness.
        Color tempfontcolor = yes ? new Color(1f, 1f, 0.8f, 1f) : new Color(0.35555556f, 0.35555556f, 0.35555556f, 1f);
        label.color = tempfontcolor;


    }


}
