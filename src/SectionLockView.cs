/*
 * Switches a section lock panel between display states and opens the section unlock dialog when
 * the unlock button is clicked. The locked and can-unlock states read how many of potion 9001 the
 * player owns into totalKey, and the current section's requirement from LevelConfigTable into
 * needKey. They then set the slider fraction and pick the lack or enough label. The tutorial
 * variant fixes needKey at 1. The click handler passes the potionTable cached by these Show calls
 * to the dialog.
 */
using UnityEngine;

public class SectionLockView : MonoBehaviour {
	public GameObject		frogGO;
	public GameObject		lockNodeGO;
	public UISlider		progressSlider;
	public UILabel		progressLabel;
	public UIButton		unlockButton;
		
	/// <summary>
	/// Static, so every SectionLockView shares the counts last written by any instance.
	/// </summary>
	public static int		totalKey;
	public static int		needKey;
	PotionTable				potionTable;

	public void ShowFrogState(){
		frogGO.SetActive(true);
		lockNodeGO.SetActive(false);
	}
	public void ShowLockedState(){
		frogGO.SetActive(true);
		lockNodeGO.SetActive(true);
		unlockButton.gameObject.SetActive(false);
		progressSlider.gameObject.SetActive(false);

		potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
		totalKey = potionTable.GetPotionOwn(9001);

		needKey = LevelConfigTable.needKeyInEachSection[LevelConfigTable.hasUnlockedSection];

		// Example: 3 owned of 5 needed gives 0.6, so the lack label is chosen below; 7 owned gives
		// 1.4 and the enough label.
		progressSlider.value = (float)totalKey / (float)needKey;
		if(totalKey < needKey){
			progressLabel.text = TextLocalization.GetText("UI_Lack_Material_String",new object[]{totalKey,needKey});
		}
		else{
			progressLabel.text = TextLocalization.GetText("UI_Enough_Material_String",new object[]{totalKey,needKey});
		}
	}

	public void ShowCanUnlockState(){
		potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
		totalKey = potionTable.GetPotionOwn(9001);
		
		// With fewer than 2 keys it falls back to ShowLockedState, which hides the button and the
		// slider.
		if(totalKey >= 2){
			frogGO.SetActive(true);
			lockNodeGO.SetActive(true);
			needKey = LevelConfigTable.needKeyInEachSection[LevelConfigTable.hasUnlockedSection];
			progressSlider.value = (float)totalKey / (float)needKey;
			if(totalKey < needKey){
				progressLabel.text = TextLocalization.GetText("UI_Lack_Material_String",new object[]{totalKey,needKey});

				// The button's visibility changes only when cooperatorID is "3"; otherwise it
				// keeps whatever state it already had.
				if(ServerManager.cooperatorID == "3"){
					unlockButton.gameObject.SetActive(false);
				}
			}
			else{
				if(ServerManager.cooperatorID == "3"){
					unlockButton.gameObject.SetActive(true);
				}
				progressLabel.text = TextLocalization.GetText("UI_Enough_Material_String",new object[]{totalKey,needKey});
			}
			
			EventDelegate.Add(unlockButton.onClick,UnlockButtonOnClickHandle);
		}
		else{
			ShowLockedState();
		}
	}

	public void ShowCanUnlockState_Tutorial(){
		potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
		totalKey = potionTable.GetPotionOwn(9001);

		progressSlider.gameObject.SetActive(true);
		unlockButton.gameObject.SetActive(true);
		needKey = 1;
		progressSlider.value = (float)totalKey / (float)needKey;
		progressLabel.text = totalKey + "/" + needKey;
		
		EventDelegate.Add(unlockButton.onClick,UnlockButtonOnClickHandle);
	}
		
	void UnlockButtonOnClickHandle(){
		GameObject temp = Object.Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SectionUnLockDialogName)) as GameObject;
		PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(gameObject),temp.transform,true);
		SectionUnLockDialogController tempCon = temp.GetComponent<SectionUnLockDialogController>();
		
		tempCon.Show(potionTable);
	}
}
