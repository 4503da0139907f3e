using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Energy: spent one a level, shown on the energy bar, coming back over time by the device's clock (the code's
    // own DateTime), the refill dialog offered from the bar when it is not full.
    public class EnergyTests
    {
        // Three energy, one back every two seconds (ten gems a point, as shipped): the row's rules on a clock a test can
        // wait for, set in the loaded table before the player's energy is read.
        static void QuickEnergy()
        {
            Energy energy = ((EnergyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EnergyTable)).GetEnergyByID(EnergyManager.id);
            energy.max = 3;
            energy.regen = 2;
        }

        static object Field(object script, string field)
        {
            return GameRun.Field(script, field);
        }

        // The energy bar as a screen's top bar holds it: its slider and labels, the detail popup, and the add button
        // whose message asks the bar for the refill dialog.
        static EnergyProgressBar EnergyBar(UICamera camera)
        {
            GameObject go = new GameObject("EnergyBar");
            go.SetActive(false);
            go.transform.parent = camera.transform;
            EnergyProgressBar bar = go.AddComponent<EnergyProgressBar>();
            Prefabs.FillSerializedFields(bar);
            EnergyDetailPopupCtrl popup = (EnergyDetailPopupCtrl)Field(bar, "csPopupCtrl");
            Prefabs.FillSerializedFields(popup);
            ((GameObject)Field(popup, "gobj_Popup")).SetActive(false);
            UIButtonMessage message = ((UIButton)Field(bar, "csBtnAddEnergy")).gameObject.AddComponent<UIButtonMessage>();
            message.target = go;
            message.functionName = "OnButtonClick";
            go.SetActive(true);
            EngineLoop.Frame();
            return bar;
        }

        static int SavedEnergy()
        {
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.LoadEnergyData();
            DataBaseManager.instance.CloseDB();
            EnergyTable table = (EnergyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EnergyTable);
            return table.GetEnergyByID(EnergyManager.id).own;
        }

        [Fact]
        public void EnergySpentOnLevelsComesBackOverTimeAndTheBarOffersARefillMeanwhile()
        {
            GameRun.NewPlayer(QuickEnergy);
            UICamera camera = GameRun.UiCamera();
            EnergyProgressBar bar = EnergyBar(camera);
            UILabel count = (UILabel)Field(bar, "label_EnergyNum");
            UIButton add = (UIButton)Field(bar, "csBtnAddEnergy");
            Assert.Equal("3 / 3", count.text);
            Assert.False(add.isEnabled);

            // Three levels entered, one energy each; a fourth finds none.
            for (int level = 0; level < 3; level++) Assert.True(EnergyManager.Instance.EnergyUse());
            Assert.False(EnergyManager.Instance.EnergyUse());
            Assert.Equal(0, SavedEnergy());
            EngineLoop.Frame();
            EngineLoop.Frame();
            Assert.Equal("0 / 3", count.text);
            Assert.Contains(((UILabel)Field(bar, "label_TimeRemain")).text, new[] { "00:01", "00:02" });
            Assert.Equal(30, EnergyManager.Instance.GetGemsNeed());
            Assert.True(add.isEnabled);

            // The add button opens the refill dialog with what the refill costs and the gems the player has.
            Assert.True(UICamera.Tap(add.gameObject));
            EnergyRefillDialog dialog = Object.FindObjectOfType<EnergyRefillDialog>();
            Assert.NotNull(dialog);
            Assert.False(camera.enabled);
            EngineLoop.Frame();
            Assert.Equal("30", ((UILabel)Field(dialog, "label_GemsNeed")).text);
            Assert.Equal("20", ((UILabel)Field(dialog, "label_GemsHave")).text);
            Assert.True(UICamera.Tap((GameObject)Field(dialog, "obj_CloseBtn")));
            Assert.True(camera.enabled);
            EngineLoop.Frame();
            Assert.True(dialog == null);

            // The energy comes back, one every two seconds, until full.
            int added = 0;
            EnergyManager.Instance.onEnergyAdd = () => added++;
            Thread.Sleep(2100);
            EngineLoop.Frame();
            Assert.InRange(EnergyManager.Instance.num, 1, 3);
            Thread.Sleep(4100);
            EngineLoop.Frame();
            EngineLoop.Frame();
            Assert.Equal("3 / 3", count.text);
            Assert.True(EnergyManager.Instance.isFull);
            Assert.Equal(3, EnergyManager.Instance.GetEnergyOwn());
            Assert.InRange(added, 1, 3);
            Assert.False(add.isEnabled);
            Assert.True(EnergyManager.Instance.EnergyUse());
        }
    }
}
