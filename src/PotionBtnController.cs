/*
 * Drives one potion button: the count label, the add and lock sprites, and a cooldown cover whose
 * fill shrinks as cdRemain counts down in Update. Clicking forwards potionID through onPotionUse;
 * the caller decides what using it means and calls RestartCD afterwards.
 */
using UnityEngine;

public class PotionBtnController : MonoBehaviour
{
    public intDelegate onPotionUse;
    public int potionID;

    [SerializeField]
    private GameObject buttonObj;

    [SerializeField]
    private UIButton csUIButton;

    [SerializeField]
    private UISprite sprite_Icon;

    [SerializeField]
    private UISprite sprite_CDCover;

    [SerializeField]
    private UISprite sprite_Add;

    [SerializeField]
    private UISprite sprite_Lock;

    [SerializeField]
    private UILabel label_Num;

    int num;
    public int potionNum
    {
        get { return num; }
        set 
        {
                // A locked button always stores 0, which also shows the add sprite and hides the
                // count label.
                num = (!potionLocked) ? value : 0;
                label_Num.text = ToNumString(num);
                sprite_Add.gameObject.SetActive(num <= 0 ? true : false);
                label_Num.gameObject.SetActive(num > 0);
        }
    }

    private float cdRemain;
    private float cdTotal;
   
    private string spriteName = string.Empty;

    private bool locked = true;
    /// <summary>
    /// Setting true fills the cover fully and disables the button; Update returns early while
    /// locked, so that state holds until unlocked.
    /// </summary>
    public bool potionLocked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
            sprite_Lock.gameObject.SetActive(value);
            if (value)
            {
                sprite_CDCover.fillAmount = 1;
            }
            csUIButton.isEnabled = !locked;
           
        }
    }

    private bool canCast = true;
    
    void Start()
    {
        UIEventListener.Get(buttonObj).onClick += new UIEventListener.VoidDelegate(this.UsePotion);
    }

    /// <summary>
    /// The button is enabled only once cdRemain reaches zero. Fill is the remaining fraction, e.g.
    /// 3 of 10 seconds gives 0.3; cdRemain can end slightly below zero after the last frame.
    /// </summary>
    void Update()
    {
        if (locked)
            return;
        canCast = cdRemain <= 0f;
        csUIButton.isEnabled = canCast;
        sprite_CDCover.fillAmount = cdRemain / cdTotal;
        
        if (cdRemain > 0)
            cdRemain -= Time.deltaTime;
    }


    void UsePotion(GameObject go)
    {
        if (onPotionUse != null)
        {
            onPotionUse(potionID);
        }
    }

    public void ShowButton(bool show)
    {
        buttonObj.SetActive(show);
    }
    public void SetupBtn(string _spriteName, int _num, float _cdRemain, float _cdTotal)
    {
        spriteName = _spriteName;
        potionNum = _num;
        cdRemain = _cdRemain;
        cdTotal = _cdTotal;
        label_Num.text = ToNumString(_num);
        sprite_Icon.spriteName = spriteName;
        sprite_CDCover.spriteName = spriteName;
        sprite_Add.gameObject.SetActive(_num <= 0 ? true : false);
    }

    /// <summary>
    /// The cover jumps back to full on the next Update.
    /// </summary>
    public void RestartCD()
    {
        cdRemain = cdTotal;
    }
    /// <summary>
    /// float.MaxValue shows "--"; a negative value shows as a plus count, e.g. -5 gives "+5"; other
    /// values are truncated toward zero.
    /// </summary>
    string ToNumString(float _num)
    {
        if (_num == float.MaxValue)
            return "--";
        if (_num < 0)
            return "+" + ((int)(-1 * _num)).ToString();
        return ((int)_num).ToString();
    }
    public void IsShowSprite_Add(bool value)
    {
        sprite_Add.gameObject.SetActive(value);
    }
}
