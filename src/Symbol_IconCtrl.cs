/*
 * Forwards presses and releases on this object to onSymbolPress, tagged with the configured
 * symbolType.
 */
using UnityEngine;

public class Symbol_IconCtrl : MonoBehaviour
{
	public SymbolTypeEnum symbolType;
	
	
	public delegate void symbolDelegate(SymbolTypeEnum type, bool pressDowm);

	#region Unity API
	void Start () 
	{
		UIEventListener.Get(this.gameObject).onPress = OnIconPress;
	}
	#endregion
	
	#region Other
	private void OnIconPress(GameObject go, bool pressDowm)
	{
		if (onSymbolPress != null)
		{
			// pressDowm is true on press and false on release.
			onSymbolPress(symbolType, pressDowm);
		}
		
	}
	public symbolDelegate onSymbolPress;
	

	#endregion
}
