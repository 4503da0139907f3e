/*
 * Drives an options screen built as three nested pages: the first page's option button opens the
 * second, whose Credits and About buttons open the third, a scrolling text view, and two back
 * buttons step back out. Start syncs the sound toggles with AudioManager and picks which account
 * and EULA buttons show for the current cooperator ID. InitButtonLable then reads that
 * cooperator's row to set link labels, URLs and text keys that ButtonsOnClick uses later. The num1
 * and num2 counters, shared by ButtonsOnClick and onMusicCheckHandler, track a hidden tap sequence
 * that ends in a call to UID.RemoveChainID.
 */
using System;
using DeJson;
using msg.from;
using msg.to;
using Template;
using UnityEngine;

public class OptionController : MonoBehaviour
{

    public GameObject firstFloorOptionPage;

    public GameObject secondFloorOptionPage;

    public GameObject thirdFloorOptionPage;

    public UILabel scrollContent;

    public UILabel titleLabel;

    public UILabel gameVersionLabel;

    public GameObject bg;

    public GameObject backButton;

    public UIToggle soundEffChk;

    public UIToggle bgMusicChk;

    public GameObject musicLabel;
    
    public GameObject backButton2;
    
    public GameObject CustomSupport_Lable;
    public GameObject PrivacyTerms_Lable;

    public GameObject ZalrizoEULA_Button;
    public GameObject loginFacebookButton;
    public GameObject logoutFacebookButton;

    private string CustomSupport_Url = null;
    private string PrivacyTerms_Url = null;
    private string ZalrizoEULA_Url = null;

    /// <summary>
    /// Localization keys for the third page's text, resolved through TextLocalization on each
    /// Credits or About click rather than at start.
    /// </summary>
    private string Credits_Key = null;
    private string About_Key = null;

    public GameObject PrivacyTerms_Button_2;
    public GameObject Credits_Button_3;

    public GameObject ZalrizoSupport;
    public GameObject redeemButton;

    /// <summary>
    /// Hidden sequence counters: num1 counts About clicks, num2 counts Credits clicks made while
    /// num1 is exactly 5, and onMusicCheckHandler acts when num2 reaches 5.
    /// </summary>
    private int num1 = 0;
    private int num2 = 0;
    // Use this for initialization
    void Start()
    {
        gameVersionLabel.text = GameVersionManager.Instance.version;
        UIEventListener.Get(soundEffChk.gameObject).onClick = onSoundCheckHandler;
        UIEventListener.Get(bgMusicChk.gameObject).onClick = onMusicCheckHandler;
        
        backButton2.SetActive(false);

        soundEffChk.startsActive = AudioManager.Instance.soundEnabled;
        bgMusicChk.startsActive = AudioManager.Instance.bgMusicEnabled;

        // Cooperators "3" and "7" get the EULA button and no account buttons; for every other ID
        // exactly one of the login and logout buttons is shown, chosen by FB.IsLoggedIn.
        if (ServerManager.cooperatorID == "3" || ServerManager.cooperatorID == "7") {
            ZalrizoEULA_Button.SetActive(true);
            loginFacebookButton.SetActive(false);
            logoutFacebookButton.SetActive(false);
        } else
        {
            if (FB.IsLoggedIn)
            {
                ZalrizoEULA_Button.SetActive(false);
                loginFacebookButton.SetActive(false);
                logoutFacebookButton.SetActive(true);
            }
            else
            {
                ZalrizoEULA_Button.SetActive(false);
                loginFacebookButton.SetActive(true);
                logoutFacebookButton.SetActive(false);

            }
        }

        // redeemButton is only turned on here; for other IDs it keeps its active state from the
        // scene.
        if (ServerManager.cooperatorID == "7")
        {
            redeemButton.SetActive(true);
        }

        InitButtonLable ();
    }

    private void InitButtonLable() {
        // The cooperator table is loaded on every call, and the row for the current cooperatorID
        // supplies both label keys and URL keys.
        CoopTable t = new CoopTable ();
        t.LoadTable ();
        CoopData cData = t.GetCoopDic (ServerManager.cooperatorID);

        CustomSupport_Lable.GetComponent<UILocalize> ().key = cData.website_string;
        PrivacyTerms_Lable.GetComponent<UILocalize> ().key = cData.privacy_string;

        // URLs are stored as localization keys and resolved to text; with an empty argument array
        // string.Format only collapses doubled braces, so the resolved text must hold no {0}-style
        // placeholder or Format throws.
        CustomSupport_Url = string.Format(TextLocalization.GetText (cData.website_URL),new object[]{});
        PrivacyTerms_Url = string.Format(TextLocalization.GetText (cData.privacy_URL),new object[]{});

        Credits_Key = cData.Credits_String;
        About_Key = cData.About_String;

        // Cooperators "3" and "7" load the EULA URL, and cooperator "3" also swaps the positions
        // of the Privacy and Credits buttons; for other cooperators ZalrizoEULA_Url stays null.
        if (ServerManager.cooperatorID == "3" || ServerManager.cooperatorID == "7") {
            ZalrizoEULA_Url = string.Format(TextLocalization.GetText (cData.Other_URL),new object[]{});
        }
        if (ServerManager.cooperatorID == "3") {
            Vector3 local = PrivacyTerms_Button_2.transform.localPosition;
            PrivacyTerms_Button_2.transform.localPosition = Credits_Button_3.transform.localPosition;
            Credits_Button_3.transform.localPosition = local;
        }
    }

    /// <summary>
    /// Branches are chosen by the clicked GameObject's name, so renaming a button in the scene
    /// stops its branch from matching.
    /// </summary>
    private void ButtonsOnClick(GameObject sender)
    {
        if (sender.name.Equals("Option_Button"))
        {
            titleLabel.text = TextLocalization.GetText("UI_Option_Title_Options_String");
            backButton.SetActive(true);
            bg.SetActive(true);
            firstFloorOptionPage.SetActive(false);
            secondFloorOptionPage.SetActive(true);
            // Resetting both counters here means the hidden sequence must be finished within one
            // opening of the second page.
            num1 = 0;
            num2 = 0;
        }
        else if (sender.name.Equals("1_CustomSupport_Button"))
        {
            Application.OpenURL (CustomSupport_Url);
        } else if (sender.name.Equals("2_PrivacyTerms_Button"))
        {
            Application.OpenURL (PrivacyTerms_Url);
        }else if (sender.name.Equals("3_Credits_Button"))
        {
            secondFloorOptionPage.SetActive(false);
            thirdFloorOptionPage.SetActive(true);
            titleLabel.text = TextLocalization.GetText("UI_Option_Btn_Credits_String");
            // Only the x of the scroll panel's clipRange is zeroed, keeping y, z and w, and
            // ResetPosition below returns the scroll view to its start, so each text opens from
            // the beginning.
            Vector4 tempVector3 = scrollContent.transform.parent.GetComponent<UIPanel>().clipRange;
            scrollContent.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0, tempVector3.y, tempVector3.z, tempVector3.w);
            string text = string.Format(TextLocalization.GetText (Credits_Key),new object[]{});
            scrollContent.text = text;
            scrollContent.GetComponent<UIDragScrollView>().scrollView.ResetPosition();
            
            backButton2.SetActive(true);

            // num2 counts only while num1 equals 5: five About clicks then five Credits clicks
            // bring num2 to 5, while a sixth About click makes num1 6 and stops this counting.
            if (num1 == 5) {
                num2 += 1;
            }
        }else if (sender.name.Equals("4_About_Button"))
        {
            secondFloorOptionPage.SetActive(false);
            thirdFloorOptionPage.SetActive(true);
            titleLabel.text = TextLocalization.GetText("UI_Option_Btn_About_String");
            Vector4 tempVector3 = scrollContent.transform.parent.GetComponent<UIPanel>().clipRange;
            scrollContent.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0, tempVector3.y, tempVector3.z, tempVector3.w);
            string text =  string.Format(TextLocalization.GetText (About_Key, new object[]{string.Empty}),new object[]{});
            scrollContent.text = text + UUID.getUUID();
            scrollContent.GetComponent<UIDragScrollView>().scrollView.ResetPosition();
            
            backButton2.SetActive(true);
            num1 += 1;
        }else if (sender.name.Equals("5_ZalrizoEULA_Button"))
        {
            Application.OpenURL (ZalrizoEULA_Url);
        }
        else if (sender.name.Equals("Back_Button"))
        {
            // The shared scroll text is cleared, and musicLabel is hidden so it stays visible only
            // until the second page is left.
            scrollContent.text = string.Empty;
            firstFloorOptionPage.SetActive(true);
            secondFloorOptionPage.SetActive(false);
            backButton.SetActive(false);
            bg.SetActive(false);
            backButton2.SetActive(false);
            musicLabel.SetActive(false);
        }
        else if (sender.name.Equals("Back_Button2"))
        {
            scrollContent.text = string.Empty;
            titleLabel.text = TextLocalization.GetText("UI_Option_Title_Options_String");
            secondFloorOptionPage.SetActive(true);
            thirdFloorOptionPage.SetActive(false);
            sender.SetActive(false);
        }
    }

    /// <summary>
    /// Example: after About five times and Credits five times, num2 is 5, so the next toggle calls
    /// UID.RemoveChainID, shows musicLabel and raises num2 to 6, which keeps this branch from
    /// running twice.
    /// </summary>
    public void onMusicCheckHandler(GameObject sender)
    {
        AudioManager.Instance.bgMusicEnabled = bgMusicChk.value;
        if (num2 == 5)
        {
            UID.RemoveChainID();
            musicLabel.SetActive(true);
            num2 += 1;
        }
    }

    public void onSoundCheckHandler(GameObject sender)
    {
        AudioManager.Instance.soundEnabled = soundEffChk.value;
    }

    public void LoginFacebookButtonOnClick()
    {
        // The login button stays disabled until LoginFacebookCallback runs, blocking repeat
        // presses; OnInitComplete is the callback that goes on to FB.Login.
        FB.Init(OnInitComplete, null, null);
        loginFacebookButton.GetComponent<UIButton>().isEnabled = false;
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        FB.Login("email,publish_actions,public_profile,user_friends", LoginFacebookCallback);
    }

    private void LoginFacebookCallback(FBResult result)
    {
        // The button is re-enabled whatever the result, and the buttons swap only if FB.IsLoggedIn
        // is then true.
        loginFacebookButton.GetComponent<UIButton>().isEnabled = true;
        if (FB.IsLoggedIn)
        {
            loginFacebookButton.SetActive(false);
            logoutFacebookButton.SetActive(true);
        }
    }

    public void LogoutFacebook()
    {
        FB.Logout ();
        loginFacebookButton.SetActive(true);
        logoutFacebookButton.SetActive(false);

    }

}
