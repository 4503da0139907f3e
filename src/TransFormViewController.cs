/*
 * Fills the transform selection grid and records the chosen transform. Tables and child views are
 * looked up once. InitTransformViews marks the default IDs as compounded, then hands each
 * compounded transform, in order, to a child view along with its monster's atlas and sprite;
 * leftover views show a lock. Selecting a view updates the preview sprite and saves a changed ID
 * to TempleData and PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransformViewController : MonoBehaviour {

	private  TransformView[] transformViews;
	private MonsterTable  monsterTable ;
	private TransformTable transFormTable ;
	public UISprite selectedTranSprite;

	private bool isLinked = false;


	// Use this for initialization
	void Start () {
		GetLinked ();

	}

	void GetLinked(){
		if (!isLinked) {
			monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType (ConfigType.MonsterTable);
			transformViews = GetComponentsInChildren<TransformView> ();
			transFormTable = (TransformTable)Configurations.Instance.GetTabelByTabelType (ConfigType.TransformTable);
		}
		isLinked = true;
	}
	// Update is called once per frame
	void Update () {
	
	}

	List<TransFormTemplate> transforms = new List<TransFormTemplate> ();

	public void InitTransformViews(){
		GetLinked ();

		// Default transforms are flagged as compounded on the table entries before the list is
		// read, so they are always included.
		foreach (int id in DefaultData.defaultTransformIDs) {
			TransFormTemplate t = transFormTable.GetTransformByID(id);
			t.isCompounded = true;
		}

		transforms = transFormTable.GetAllCompoundedTransform ();
		int index = 0;
		foreach (TransFormTemplate t in transforms) {
			Monster monster = monsterTable.GetMonsterByid(t.monsterID);
			t.atlasName = monster.atlasName;
			t.spriteName = monster.spriteName;
			transformViews[index].InitViewByTransform(t);
			index++;
		}

		// For example, with five views and two compounded transforms, views 0 and 1 are filled and
		// views 2 to 4 show the lock.
		for (; index  < transformViews.Length; index ++) {
			transformViews[index].ShowLockIcon();
		}
	}

	void SelectTransform(GameObject aTranform){
        TransformView tView = aTranform.GetComponent<TransformView>();
        int index = tView.GetSelectTransformID();
		
		// -1 means the view has no selectable transform, so nothing changes.
		if(index == -1){
			return ;
		}
        TransFormTemplate tf = tView.GetTransFormTemplate();
		selectedTranSprite.atlas = Resources.Load(Const.AtlasPath + tf.atlasName, typeof(UIAtlas)) as UIAtlas;
		selectedTranSprite.spriteName = tf.spriteName;

		if (TempleData.Instance.selectedTransformID != index) {
			ChangeTransform(index);
		}

		foreach (TransformView t in transformViews) {
			t.RefreshCheckIcon();
		}
	}

	void ChangeTransform(int newID){
		TempleData.Instance.selectedTransformID = newID;
		OutLog.Instance.Log ("ChangeTransform:" + newID);
		PlayerPrefs.SetInt (Const.SELECT_TRANSFORM_ID, newID);
	}

}
