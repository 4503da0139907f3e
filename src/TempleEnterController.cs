/*
 * Handles a click on a temple entry button. It first saves the world map scroll bar value to
 * PlayerPrefs, so the saved position is written even for a locked button. For a button without a
 * lock component, or with an unlocked one, it stores the button's TemptableID in TempleData and
 * loads the Temple scene.
 */
using UnityEngine;

public class TempleEnterController : MonoBehaviour {

    //此脚本负责管理寺庙中进入不同寺庙的负责器的初始化和操作

	public Transform enterParent;
	private TempleEnterTable templeEnterTable;

    //////////////////////////
    ///灵活性相关的变量
    public  UIGrid grid;
    [SerializeField]
    private GameObject[] gobj_Buttons;

	public UIScrollBar csScrollBar;

	public float delayTime = 0.2f;

	public float cellScale = 1.4f;
    // Use this for initialization
    void Start () {
		
	}

    public void OnButtonClick(GameObject button)
    {
        PlayerPrefs.SetFloat("LastWorldMapPosition", csScrollBar.value);

		WorldMap_TempleBtnLock templeBtnLock = button.GetComponent<WorldMap_TempleBtnLock>();
		// A button without a WorldMap_TempleBtnLock component counts as unlocked.
		if(templeBtnLock == null || !templeBtnLock.locked)
		{
	        TemptableID tableID = button.GetComponent<TemptableID>();
	        TempleData.Instance.templeEnterID = tableID.buttomId;
	        OutLog.Instance.Log("EnterTemple:"+tableID.buttomId);
	        Application.LoadLevel("Temple");;
		}
    }

}
