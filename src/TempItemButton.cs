/*
 * Toggles a button between a highlighted look (sprite "temple-img22s", depth 4, pale yellow label)
 * and a plain look (sprite "temple-img22", depth 1, gray label).
 */
using UnityEngine;

public class TempItemButton : MonoBehaviour {

    private UISprite buttonBackGround;

    public UILabel labelText;

    private bool isLinked = false;

	// Use this for initialization
	void Start () {
        Link();
	}

    /// <summary>
    /// Finds the child sprite once; IsHightLight calls this too, so highlighting works even if it
    /// runs before Start.
    /// </summary>
    private void Link()
    {
        if (isLinked) return;
        buttonBackGround = GetComponentInChildren<UISprite>();
        isLinked = true;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void IsHightLight(bool yes)
    {
        Link();
        if (yes)
        {
            buttonBackGround.spriteName = "temple-img22s";
            buttonBackGround.depth = 4;
            // Pale yellow: full red and green with blue at 183/255.
            Color color_Hightlight = new Color(1.0f, 1.0f, 183.0f / 255.0f, 1.0f);
            
            labelText.color = color_Hightlight;
        }
        else
        {
            buttonBackGround.spriteName = "temple-img22";
            buttonBackGround.depth = 1;
            float gray = 80.0f / 255.0f;
            Color color_noHighlight = new Color(gray, gray, gray,255.0f);
            labelText.color = color_noHighlight;
        }
    }
}
