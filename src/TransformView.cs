/*
 * Shows a transformation's icon loaded from its named atlas and a check mark when TempleData's
 * selectedTransformID matches this transformation. A value of -1 means nothing is selected, and
 * GetSelectTransformID returns the same -1 when no transformation has been assigned. ShowLockIcon
 * replaces the icon with the generic unidentified-monster sprite.
 */
using UnityEngine;

public class TransformView : MonoBehaviour {

    public UISprite icon;
    public UISprite checkIcon;

    private TransFormTemplate transformation;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void InitViewByTransform(TransFormTemplate aTransform)
    {
        transformation = aTransform;
        // The atlas is loaded from Resources by the template's atlasName before the sprite name is
        // set, so the name is resolved inside that atlas.
        icon.atlas = Resources.Load(Const.AtlasPath + aTransform.atlasName, typeof(UIAtlas)) as UIAtlas;
        icon.spriteName = transformation.spriteName;

        int tempID = TempleData.Instance.selectedTransformID;
        if (tempID == -1 || tempID != transformation.monsterID)
        {
            checkIcon.enabled = false;
        }
        else
        {
            checkIcon.enabled = true;
        }

		// RefreshCheckIcon runs last and compares against transformation.id, so its result decides
		// the final check state.
		RefreshCheckIcon();
    }
    public void ShowLockIcon()
    {
        icon.atlas =  Resources.Load(Const.AtlasPath + Const.IconAtlasName, typeof(UIAtlas)) as UIAtlas;
        icon.spriteName = Const.UnidentifiyMonsterName;
        checkIcon.enabled = false;
    }
	public void RefreshCheckIcon()
	{
		// Does nothing until InitViewByTransform has assigned a transformation.
		if (transformation == null) return;

		int tempID = TempleData.Instance.selectedTransformID;
		if (tempID == -1 || tempID != transformation.id)
		{
			checkIcon.enabled = false;
		}
		else
		{
			checkIcon.enabled = true;
		}
	}
    public TransFormTemplate GetTransFormTemplate()
    {
        return transformation;
    }
	public int GetSelectTransformID()
	{
        if (transformation == null)
        {
            return -1;
        }else
        {
            return transformation.id;
        }
	}
}
