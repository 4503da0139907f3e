/*
 * Shows a symbol's icon, title and description in a dialog behind a mask; clicking the mask hides
 * both.
 */
using UnityEngine;

public class Symbol_PopupCtrl : MonoBehaviour
{
	public GameObject gobj_SymbolDlg;
    
    [SerializeField]
    private UISprite sprite_SymbolIcon;
    
    [SerializeField]
    private UILabel sprite_SymbolTitle;
    
    [SerializeField]
    private UILabel sprite_SymbolDesc;
    
    private Symbols mSymbol;
	
	public GameObject Mask;

	#region Unity API
	void Start () 
	{
        UIEventListener.Get(Mask).onClick = HiddenDialog;
	}
    #endregion

    #region Other
	public void ShowDialog(bool show)
	{
		Mask.SetActive(show);
        gobj_SymbolDlg.SetActive(show);
	}

    /// <summary>
    /// Title and Desc are localization keys. A null symbol is ignored, leaving the previous content
    /// in place.
    /// </summary>
    public void SetSymbolInfo(Symbols symbol)
    {
        if (symbol != null)
        {
            mSymbol = symbol;
            sprite_SymbolIcon.atlas = UISupport.GetAtlasByName(symbol.Atlas);
            sprite_SymbolIcon.spriteName = symbol.IconName;
            sprite_SymbolTitle.text = TextLocalization.GetText(symbol.Title);
            sprite_SymbolDesc.text = TextLocalization.GetText(symbol.Desc);
        }
    }
    
    void HiddenDialog(GameObject go)
    {
        // Hides the mask too, so a single click on it fully dismisses the dialog.
        ShowDialog(false);
    }
    #endregion

}
