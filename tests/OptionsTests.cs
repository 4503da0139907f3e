using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The options screen (OptionController): its pages, the music and sound toggles, the about and credits texts from
    // the cooperator's CoopTable row.
    public class OptionsTests
    {
        // A button of the screen as its scene holds it: a collider, and a UIButtonMessage calling the screen's
        // ButtonsOnClick with the button (the screen tells its buttons apart by name).
        static GameObject Button(GameObject parent, string name, GameObject screen)
        {
            GameObject button = new GameObject(name, typeof(BoxCollider), typeof(UIButton));
            button.transform.parent = parent.transform;
            if (screen != null)
            {
                UIButtonMessage message = button.AddComponent<UIButtonMessage>();
                message.target = screen;
                message.functionName = "ButtonsOnClick";
            }
            return button;
        }

        static GameObject Label(GameObject button)
        {
            GameObject label = new GameObject("Label");
            label.transform.parent = button.transform;
            label.AddComponent<UILabel>();
            label.AddComponent<UILocalize>();
            return label;
        }

        static GameObject Page(GameObject screen, string name, bool active)
        {
            GameObject page = new GameObject(name);
            page.transform.parent = screen.transform;
            page.SetActive(active);
            return page;
        }

        // The options screen as its scene lays it out: the first page with the options button; the second with the
        // links, credits and about buttons, the toggles and the Facebook buttons; the third with the text's scroll
        // view. Loading the cooperators' table at its start sends the game to TableMD5ErrorScene (our tables don't
        // match the shipped sums): the screen and its UI camera are kept across that load so the test goes on
        // behind the check.
        internal static OptionController OptionsScreen()
        {
            GameObject camera = new GameObject("UI Camera", typeof(UICamera));
            Object.DontDestroyOnLoad(camera);
            GameObject root = new GameObject("Options");
            root.transform.parent = camera.transform;
            root.SetActive(false);
            OptionController options = root.AddComponent<OptionController>();

            options.firstFloorOptionPage = Page(root, "FirstFloor", true);
            options.secondFloorOptionPage = Page(root, "SecondFloor", false);
            options.thirdFloorOptionPage = Page(root, "ThirdFloor", false);
            Button(options.firstFloorOptionPage, "Option_Button", root);
            options.backButton = Button(root, "Back_Button", root);
            options.backButton.SetActive(false);
            options.backButton2 = Button(root, "Back_Button2", root);

            GameObject second = options.secondFloorOptionPage;
            options.CustomSupport_Lable = Label(Button(second, "1_CustomSupport_Button", root));
            options.PrivacyTerms_Button_2 = Button(second, "2_PrivacyTerms_Button", root);
            options.PrivacyTerms_Lable = Label(options.PrivacyTerms_Button_2);
            options.Credits_Button_3 = Button(second, "3_Credits_Button", root);
            Button(second, "4_About_Button", root);
            options.ZalrizoEULA_Button = Button(second, "5_ZalrizoEULA_Button", root);
            options.soundEffChk = Button(second, "SoundCheckbox", null).AddComponent<UIToggle>();
            options.bgMusicChk = Button(second, "MusicCheckbox", null).AddComponent<UIToggle>();
            options.loginFacebookButton = Button(second, "LoginFacebook_Button", null);
            EventDelegate.Add(options.loginFacebookButton.GetComponent<UIButton>().onClick, options.LoginFacebookButtonOnClick);
            options.logoutFacebookButton = Button(second, "LogoutFacebook_Button", null);
            EventDelegate.Add(options.logoutFacebookButton.GetComponent<UIButton>().onClick, options.LogoutFacebook);

            GameObject scroll = new GameObject("Scroll View", typeof(UIPanel), typeof(UIScrollView));
            scroll.transform.parent = options.thirdFloorOptionPage.transform;
            options.scrollContent = new GameObject("Content", typeof(UILabel), typeof(UIDragScrollView)).GetComponent<UILabel>();
            options.scrollContent.transform.parent = scroll.transform;
            options.scrollContent.GetComponent<UIDragScrollView>().scrollView = scroll.GetComponent<UIScrollView>();

            Prefabs.FillSerializedFields(options);
            root.SetActive(true);
            EngineLoop.Frame();
            return options;
        }

        // The options scene's gift-code panel (GiftRedeemScript, closed by its tween), which the redeem button opens.
        static GiftRedeemScript RedeemPanel(OptionController options)
        {
            GameObject panel = new GameObject("RedeemPanel", typeof(TweenScale));
            panel.SetActive(false);
            panel.transform.parent = options.transform;
            GiftRedeemScript redeem = GameRun.AddTo<GiftRedeemScript>(panel);
            redeem.redeemButton.AddComponent<BoxCollider>();
            redeem.closeButton.AddComponent<BoxCollider>();
            options.redeemButton.AddComponent<BoxCollider>();
            UIEventListener.Get(options.redeemButton).onClick = go => panel.SetActive(true);
            return redeem;
        }

        static void Redeem(GiftRedeemScript redeem, OptionController options, string code)
        {
            Assert.True(UICamera.Tap(options.redeemButton));
            EngineLoop.Frame();
            redeem.redeemCodeInput.value = code;
            Assert.True(UICamera.Tap(redeem.redeemButton));
        }

        // Cooperator 7's options offer the gift code: a valid code shows its gift, whose OK saves its gems and coins
        // and records the code; the same code again, or an unknown one, is refused with its message and no gift.
        [Fact]
        public void GiftCodeRedeemedOnceAndRefusedWhenUsedOrUnknown()
        {
            GameRun.NewPlayer();
            ServerManager.cooperatorID = "7";
            try
            {
                OptionController options = OptionsScreen();
                GiftRedeemScript redeem = RedeemPanel(options);
                Assert.True(options.redeemButton.activeSelf);
                Dictionary<string, int> before = LuckyDrawTests.SavedResources();

                Redeem(redeem, options, " WELCOME ");
                Assert.False(redeem.gameObject.activeSelf);
                RedeemGiftPanel gift = PopupLayer.Instance.modelViewList[0].GetComponent<RedeemGiftPanel>();
                Assert.Equal(new[] { "x10", "x500" }, System.Array.ConvertAll(gift.grid.GetComponentsInChildren<FeedBackItemCtrl>(), r => ((UILabel)GameRun.Field(r, "label_Num")).text));
                EngineLoop.Frame();
                Assert.True(UICamera.Tap(gift.OKButton));
                Assert.Empty(PopupLayer.Instance.modelViewList);
                Dictionary<string, int> after = LuckyDrawTests.SavedResources();
                Assert.Equal(before[PlayerResource.GemName] + 10, after[PlayerResource.GemName]);
                Assert.Equal(before[PlayerResource.coinName] + 500, after[PlayerResource.coinName]);

                Redeem(redeem, options, "WELCOME");
                Assert.True(redeem.errorLabel.enabled);
                Assert.Equal(Localization.Get("Tuto_Received_Action"), redeem.errorLabel.text);
                Redeem(redeem, options, "NOPE");
                Assert.Equal(Localization.Get("Tuto_InvalidCode_Action"), redeem.errorLabel.text);
                Assert.Empty(PopupLayer.Instance.modelViewList);
                Assert.Equal(after, LuckyDrawTests.SavedResources());
            }
            finally
            {
                ServerManager.cooperatorID = "2";
            }
        }

        static GameObject Find(OptionController options, string path)
        {
            return options.transform.Find(path).gameObject;
        }

        // The player opens the options, turns music and sound off, reads the about page (which ends with the
        // player's id) and the credits, and goes back; the screen opened again shows the toggles as left.
        [Fact]
        public void OptionsPagesTogglesAndTexts()
        {
            GameRun.Boot();
            UID.UpChainID("device-7_0");
            OptionController options = OptionsScreen();
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            Assert.True(options.soundEffChk.value);
            Assert.True(options.bgMusicChk.value);

            Assert.True(UICamera.Tap(Find(options, "FirstFloor/Option_Button")));
            EngineLoop.Frame();
            Assert.True(options.secondFloorOptionPage.activeSelf);
            Assert.False(options.firstFloorOptionPage.activeSelf);
            Assert.Equal("Options", options.titleLabel.text);
            Assert.Equal("Customer Support", options.CustomSupport_Lable.GetComponent<UILabel>().text);
            Assert.Equal("Privacy & Terms", options.PrivacyTerms_Lable.GetComponent<UILabel>().text);

            Assert.True(UICamera.Tap(options.bgMusicChk.gameObject));
            Assert.True(UICamera.Tap(options.soundEffChk.gameObject));
            Assert.False(options.bgMusicChk.value);
            Assert.False(options.soundEffChk.value);

            Assert.True(UICamera.Tap(Find(options, "SecondFloor/4_About_Button")));
            Assert.True(options.thirdFloorOptionPage.activeSelf);
            Assert.False(options.secondFloorOptionPage.activeSelf);
            Assert.Equal("About", options.titleLabel.text);
            Assert.Equal("Version 1.0.0. Player ID: device-7_0", options.scrollContent.text);

            Assert.True(UICamera.Tap(options.backButton2));
            Assert.True(options.secondFloorOptionPage.activeSelf);
            Assert.False(options.backButton2.activeSelf);
            Assert.Equal(string.Empty, options.scrollContent.text);

            Assert.True(UICamera.Tap(Find(options, "SecondFloor/3_Credits_Button")));
            Assert.Equal("Credits", options.titleLabel.text);
            Assert.Equal("Made by the game's team.", options.scrollContent.text);
            Assert.True(UICamera.Tap(options.backButton2));
            Assert.True(UICamera.Tap(options.backButton));
            Assert.True(options.firstFloorOptionPage.activeSelf);
            Assert.False(options.secondFloorOptionPage.activeSelf);

            Object.Destroy(options.transform.parent.gameObject);
            EngineLoop.Frame();
            OptionController again = OptionsScreen();
            Assert.False(again.bgMusicChk.value);
            Assert.False(again.soundEffChk.value);
        }
    }
}
