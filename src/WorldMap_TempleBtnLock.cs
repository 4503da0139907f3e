/*
 * Shows gobj_LockTip only while the button is held, and only when Awake found LevelConfigTable's
 * maxUnlockMapLevel below 2. For example, 1 locks the button and 2 unlocks it.
 */
using UnityEngine;

public class WorldMap_TempleBtnLock : MonoBehaviour
{
	[SerializeField]
	GameObject gobj_LockTip;

	[HideInInspector]
	public bool locked;
	public int unlockLevel = 0;
	GameObject mGO;

	void Awake()
	{
		mGO = gameObject;
		UIEventListener.Get(mGO).onPress = OnButtonPress;

		LevelConfigTable csLvConfig = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
		locked = csLvConfig.maxUnlockMapLevel < 2;
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

	private void OnButtonPress(GameObject go, bool isPress)
	{
		if (locked)
		{
			gobj_LockTip.SetActive(isPress);
		}
	}
}
