using UnityEngine;

public class DialogRoleScript : MonoBehaviour {

    public UISprite roleSprite;
    public UISprite faceSprite;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// DialogRole.Nobody hides the whole slot. An empty face name hides only the face overlay.
    /// </summary>
    public void showRole(RoleSpriteInfo info, DialogDirection direction)
    {
        if (info.role == DialogRole.Nobody)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        roleSprite.spriteName = info.roleSpriteName;
        // Resizes to the sprite's native size, since role sprites differ in size.
        roleSprite.MakePixelPerfect();
        if (info.roleFaceName == string.Empty)
        {
            faceSprite.enabled = false;
        }
        else
        {
            faceSprite.enabled = true;
            faceSprite.spriteName = info.roleFaceName;
            faceSprite.MakePixelPerfect();
        }

        // WuKong and Pigsy keep their sprite orientation. Every other role is turned 180° about Y,
        // which mirrors it.
        if (info.role == DialogRole.WuKong || info.role == DialogRole.Pigsy)
        {
            roleSprite.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            roleSprite.transform.localEulerAngles = new Vector3(0, 180);
        }
	}
}
