using UnityEngine;

/// <summary>
/// Marks a scene object the tutorial works on (shows, hides, turns off): the object goes into the
/// tutorial's table under goInfoForTutorialKey, or its own name when no key is set. Objects made
/// at run time get their key first and then call AddManually.
/// </summary>
public class GOInfoForTutorial : MonoBehaviour
{
	public string goInfoForTutorialKey;

	private string registeredKey;

	void Awake ()
	{
		AddManually();
	}

	/// <summary>
	/// Registers under the current key (replacing whatever that key held); does nothing when no
	/// tutorial is running.
	/// </summary>
	public void AddManually()
	{
		TutorialManager manager = TutorialManager.Instance;
		if (manager == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(goInfoForTutorialKey))
		{
			goInfoForTutorialKey = gameObject.name;
		}
		Remove(manager);
		manager.gosInfoForTutorialDic[goInfoForTutorialKey] = this;
		registeredKey = goInfoForTutorialKey;
	}

	void OnDestroy ()
	{
		if (registeredKey != null)
		{
			Remove(TutorialManager.Instance);
		}
	}

	void Remove(TutorialManager manager)
	{
		GOInfoForTutorial registered;
		if (manager != null && registeredKey != null
			&& manager.gosInfoForTutorialDic.TryGetValue(registeredKey, out registered) && registered == this)
		{
			manager.gosInfoForTutorialDic.Remove(registeredKey);
		}
		registeredKey = null;
	}
}
