using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Transforms: one bought in the monster book (its transform monster seen), kept in the save, then chosen on the
    // hero's transform picker.
    public class TransformTests
    {
        static MonsterViewController MonsterBook()
        {
            TempleData.Instance.templeEnterID = 2;
            GameObject camera = new GameObject("Camera", typeof(Camera), typeof(UICamera));
            TempleItemTable items = (TempleItemTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TempleItemTable);
            GameObject panel = UnityEngine.Object.Instantiate(Resources.Load(Const.TempleContantsProfabPath + items.GetItemsByEnter(2)[0].ProfabName)) as GameObject;
            panel.transform.parent = camera.transform;
            EngineLoop.Frame();
            return panel.GetComponent<MonsterViewController>();
        }

        // The hero screen's transform picker with two slots; a click on a slot sends it to the picker.
        static TransformViewController Picker()
        {
            GameObject root = new GameObject("TransformPicker");
            root.SetActive(false);
            root.transform.parent = UnityEngine.Object.FindObjectOfType<UICamera>().transform;
            TransformViewController picker = root.AddComponent<TransformViewController>();
            for (int i = 0; i < 2; i++)
            {
                GameObject slot = new GameObject("Transform" + i, typeof(BoxCollider));
                slot.transform.parent = root.transform;
                slot.AddComponent<TransformView>();
                UIButtonMessage click = slot.AddComponent<UIButtonMessage>();
                click.target = root;
                click.functionName = "SelectTransform";
            }
            GameRun.FillParts(root);
            root.SetActive(true);
            EngineLoop.Frame();
            return picker;
        }

        static List<int> SavedTransforms()
        {
            DataBaseManager.instance.OpenDB();
            List<int> ids = DataBaseManager.instance.GetAllCompoundTransform();
            DataBaseManager.instance.CloseDB();
            return ids;
        }

        [Fact]
        public void ATransformBoughtInTheMonsterBookIsSavedAndThenChosenOnThePicker()
        {
            // The player has met the transform monster 32100.
            GameRun.NewPlayer(() =>
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.InsertNewIdentifyMonster(32100);
                DataBaseManager.instance.CloseDB();
            });
            Assert.Equal(new List<int> { 10400 }, SavedTransforms());
            MonsterViewController book = MonsterBook();
            MonsterView cell = Array.Find(book.GetComponentsInChildren<MonsterView>(), c => c.GetMonster() != null && c.GetMonster().monsterID == 32100);
            int gems = TempleData.Instance.GetGems();

            Assert.True(UICamera.Tap(cell.gameObject));
            Assert.Equal(TextLocalization.GetText("UI_Ally_Desc_Transformation_String"), book.symbo_allyLabel.text);
            Assert.False(book.GetItButton.activeSelf);
            Assert.True(UICamera.Tap(book.buyButtonBg.gameObject));
            DataBaseManager.instance.CloseDB(); // the one the details left open

            Assert.Equal(gems - 10, TempleData.Instance.GetGems());
            Assert.Equal(new List<int> { 10400, 10401 }, SavedTransforms());
            Assert.Equal("had compound", book.remander.text);

            TransformViewController picker = Picker();
            picker.InitTransformViews();
            TransformView[] slots = picker.GetComponentsInChildren<TransformView>();
            Assert.Equal(new[] { 10400, 10401 }, Array.ConvertAll(slots, s => s.GetSelectTransformID()));
            Assert.Equal(10400, TempleData.Instance.selectedTransformID);
            Assert.True(slots[0].checkIcon.enabled);

            Assert.True(UICamera.Tap(slots[1].gameObject));
            Assert.Equal(10401, TempleData.Instance.selectedTransformID);
            Assert.Equal(10401, PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID));
            Assert.True(slots[1].checkIcon.enabled);
            Assert.False(slots[0].checkIcon.enabled);
        }
    }
}
