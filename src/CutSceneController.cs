/*
 * Steps through a row of cut-scene dialogue objects one tap at a time, then loads the next scene
 * behind a loading panel. Start may set the selected level config, requests the CutSceneAtlas
 * bundle asynchronously and shows the first dialogue at once. Taps only advance after InitHandler
 * has put the atlas on every dialogue sprite. When the dialogues run out, LoadNextMap picks the
 * target scene, and isLoading keeps it from loading twice.
 */
using UnityEngine;

public class CutSceneController : MonoBehaviour {

    public CutSceneDialugue[] cutSceneDialugues;
    public Transform cutSceneParent;
    public Transform UpPanelParent;// parent for assetbundle cut scene
    public GameObject juHua;
   	private AsyncOperation async;
    /// <summary>
    /// -1 means Start leaves the selected level config alone.
    /// </summary>
    public int levelID = -1;
    private UISlider prograssBar;
    private int index;
    private bool isLoading = false;
    private bool isLoadAssetComplete = false;


	// Use this for initialization
	void Start () {

        if (levelID != -1)
        {
            LevelConfigTable levelconfigs = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
            LevelConfig levelconfi = levelconfigs.GetLevelConfigByLevelID(levelID);
            WorldMapController.selectLevelConfig = levelconfi;
        }

        LoadAssetBundle.Instance.LoadAssetBundleAsyncFromCache(
            "CutSceneAtlas", InitHandler, null);
        PlayNextDialogue();
        
	}


    private void InitHandler(AssetBundle ab)
    {
        UIAtlas atlas = ab.Load("CutSceneAtlas", typeof(UIAtlas)) as UIAtlas;
        // Unload(false) drops the bundle but keeps the atlas already loaded from it.
        ab.Unload(false);
        foreach (CutSceneDialugue dialgoue in cutSceneDialugues)
        {
            foreach (UISprite sprite in dialgoue.cutSceneSprites)
            {
                sprite.atlas = atlas;
            }
        }
        // Hiding juHua and setting the flag together unlock tap-to-advance.
        juHua.SetActive(false);
        isLoadAssetComplete = true;
         
    }    
	// Update is called once per frame
	void Update () {

        if (async != null)
        {
            OutLog.Instance.Log("loading progress " + async.progress);
            if (this.prograssBar != null)
            {

                if (async.isDone == true)
                {
                    prograssBar.sliderValue = 1;
                }
                else
                {
                    prograssBar.sliderValue = async.progress;
                }

            }
		}
		
		// A released mouse button or the end of the first touch counts as one tap.
		if(Input.GetMouseButtonUp(0)
           ||(Input.touches.Length > 0 &&
              Input.touches[0].phase == TouchPhase.Ended)){


            if (isLoadAssetComplete)
            {
                PlayNextDialogue(); 
            }
		}
	}

    public void PlayNextDialogue()
    {
        // All dialogues are hidden before the next one is shown, so only one is visible at a time.
        foreach (CutSceneDialugue dialgoue in cutSceneDialugues)
        {
            dialgoue.gameObject.SetActive(false);
        }
        // index counts dialogues already shown. With 3 dialogues, Start shows the first, taps one
        // and two show the second and third, and tap three calls LoadNextMap.
        if (index < cutSceneDialugues.Length)
        {
            cutSceneDialugues[index].gameObject.SetActive(true);
            index++;

        }
        else
        {
            LoadNextMap();
        }
    }

    private void LoadNextMap()
    {
        if (isLoading == false)
        {
            isLoading = true;
            int loadLevelID = Application.loadedLevel;
            // The scene named cutescene00 jumps to build index 38. Any other scene loads the next
            // build index, for example scene 5 loads 6.
            if (Application.loadedLevelName.Equals("cutescene00"))
            {
                LoadLevel(38);
            }
            else
            {
                LoadLevel(++loadLevelID);
            }
        }
        
    }

    private void LoadLevel(int levelid)
    {
        GameObject loadStagePanel = (GameObject)Instantiate(Resources.Load(Const.LoadingPath + Const.LoadingName));
        LoadingView loadingView = loadStagePanel.GetComponent<LoadingView>();
        loadingView.LoadLevelbyID(levelid);
        // Open modal views are closed first, then the loading panel is shown as the modal view.
        PopupLayer.Instance.CloseAllModelViews();
        PopupLayer.Instance.PopupModelView(loadStagePanel.transform);
    }

}
