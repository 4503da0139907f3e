/*
 * Represents one slot of the transformation panel. It holds a TransFormTemplate and toggles its
 * equip, select and lock overlays through setter-only properties. setData resets the overlays and
 * loads the icon, or disables clicks for an empty slot. A click hands the slot to the parent
 * TransFormController and records the slot as seen in PlayerPrefs.
 */
using UnityEngine;

public class TransFormItem : MonoBehaviour {
    public GameObject newicon_gb;
	public Transform equipTrans;
	public UISprite iconSprite;

	public Transform selectStatus;
	public Transform unlockStatus;

	public Transform modelparent;
	private UIAtlas defaultAtlas;
	private string defaultSpritename;
    
    public int index;

    private TransFormTemplate _data ;

	public TransFormTemplate data{
		get{
			return _data;
		}
	}

	// Use this for initialization
	void Start () {
		setDefalutAtlas ();
	}

	void setDefalutAtlas () {
		if(defaultAtlas != null)
			return;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// An empty slot reports 0, the same value PlayerPrefs.GetInt gives for an unset equip ID.
	/// </summary>
	public int transformID{
		get{
			if(_data != null)
				return _data.id;
			else return 0;
		}
	}

    public void setData(TransFormTemplate data) {
		setDefalutAtlas ();
        _data = data;
        this.iconSprite.gameObject.SetActive(true);
        this.selected = false;
		this.equiped = false;
		this.unlocked = false;
        
		if (data != null) {
			this.gameObject.SetActive (true);
            // The slot's GameObject name is a PlayerPrefs key holding the last transform ID seen
            // there. Any mismatch raises the shared transformnewicon flag.
            if (PlayerPrefs.GetInt(this.gameObject.name) == _data.id)
            {
            }
            else
            {
                PlayerPrefs.SetInt("transformnewicon", 1);
            }
            iconSprite.atlas = Resources.Load(Const.AtlasPath + data.atlasName, typeof(UIAtlas)) as UIAtlas;
            iconSprite.spriteName = data.spriteName;
			// An owned transform hides the lock overlay, because unlocked inverts its value before
			// reaching unlockStatus.
			unlocked = _data.isCompounded;
		} else {
            //隐藏按钮,该技能不可点击
            this.gameObject.GetComponent<UIButtonMessage>().enabled=false;
		}
    }

    public bool equiped {
		set{
			this.equipTrans.gameObject.SetActive(value);
		}
    }
	public bool selected {
		set{
			this.selectStatus.gameObject.SetActive(value);
		}
	}
	public bool unlocked {
		set{
			
			// True hides the overlay and false shows it.
			this.unlockStatus.gameObject.SetActive(!value);
		}
	}


    /// <summary>
    /// A click removes any model under modelparent before showTransInfo spawns a new one. The seen
    /// key is written per slot index, so each slot's badge clears only once.
    /// </summary>
    public void onClickHandler(GameObject sender) {
		if (iconSprite.atlas != defaultAtlas) {

            foreach (Transform child in modelparent)
            {
                GameObject.Destroy(child.gameObject);
            }

            TransFormController cnt = gameObject.FindInParents<TransFormController>();
			cnt.showTransInfo(this,true);

            if (newicon_gb.activeSelf)
            {
                PlayerPrefs.SetInt(this.gameObject.name, transformID);
            }

            if (PlayerPrefs.GetInt(this.gameObject.name) == transformID)
            {
            }
		}

        if (!PlayerPrefs.HasKey(TransFormController.transformNewString + index.ToString()))
        {
            PlayerPrefs.SetInt(TransFormController.transformNewString + index.ToString(), 0);

            newicon_gb.SetActive(false);
        }

    }
}
