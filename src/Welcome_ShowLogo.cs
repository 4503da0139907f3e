/*
 * Picks which welcome logo to show at Start. The Chinese logo is shown when
 * ServerManager.cooperatorID is "3" or isObsaLiaPlatform is set; otherwise the choice follows
 * Localization.language, with the English logo as the fallback.
 */
using UnityEngine;

public class Welcome_ShowLogo : MonoBehaviour
{

    [SerializeField]
    GameObject gobj_LogoENG;

    [SerializeField]
    GameObject gobj_LogoCHN;

    void Start()
    {                   
        Debug.LogWarning("device name " +  SystemInfo.deviceName + " and " + SystemInfo.deviceModel);
       if (ServerManager.cooperatorID == "3" 
            || ServerManager.isObsaLiaPlatform)
        {
            gobj_LogoCHN.SetActive(true);
        }
        else
        {            
            switch (Localization.language)
            {
                case "English":
                    gobj_LogoENG.SetActive(true);
                    // The English logo is scaled 1.3× unless the screen ratio is within 0.01 of
                    // 4:3. For example, 1920×1080 gives 1.78 and is scaled, while 1024×768 gives
                    // 1.333 and is not.
                    if (Mathf.Abs(Screen.width * 1.0f / Screen.height - 4.0f / 3.0f) > 0.01f)
                    {
                        gobj_LogoENG.transform.localScale = Vector3.one * 1.3f;
                    }
                    break;
                case "Chinese":
                    gobj_LogoCHN.SetActive(true);
                    break;
                default:
                    gobj_LogoENG.SetActive(true);
                    break;
            }
        }
    }
}
