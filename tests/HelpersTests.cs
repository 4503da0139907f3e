/*
 * Five separate tests, each on a freshly booted engine, covering small helpers: the key chain id
 * carried in outgoing server messages, localized text filled with a value, a missing text key,
 * splitting a table row into a fixed number of columns, and the countdown format.
 */
using System;
using msg.from;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void ServerMessagesCarryTheKeyChainIdAfterARestart()
        {
            GameRun.Boot();
            PlayerPrefs.SetString(UUID.KeyChainKey, "device-1_0");

            // Booting again in the same run folder acts as a restart that reads the stored key
            // chain id.
            Start.Scenes.Boot(EngineLoop.RunFolder);

            Assert.Equal("device-1_0", new SelectLimitedGiftBagFromMsg().device_id);
        }

        [Fact]
        public void UpdateScreenTextIsFilledWithTheSize()
        {
            GameRun.Boot();

            string text = TextLocalization.GetText("UI_Update_Game_UI_Desc_String", 12.5f.ToString("0.00"));

            Assert.Equal("An update of 12.50 MB is ready. Download it now?", text);
        }

        [Fact]
        public void MissingTextComesBackAsItsKeyAndIsLogged()
        {
            GameRun.Boot();

            string text = TextLocalization.GetText("UI_No_Such_Key_String", 3);

            Assert.Equal("UI_No_Such_Key_String", text);
            Assert.Equal(1, EngineLoop.LoggedErrors);
        }

        [Fact]
        public void TableRowSplitsIntoExactlyTheColumnsAsked()
        {
            GameRun.Boot();

            // With 3 columns, "1\t2" is padded to "1","2","". The four-field row is cut to its
            // first three fields, and -1 keeps all four.
            string[] shortRow = StringUtils.SplitToArray("1\t2", new string[] { "\t" }, 3);
            string[] longRow = StringUtils.SplitToArray("1\t2\t3\tnote", new string[] { "\t" }, 3);
            string[] allColumns = StringUtils.SplitToArray("1\t2\t3\tnote", new string[] { "\t" }, -1);

            Assert.Equal(new string[] { "1", "2", "" }, shortRow);
            Assert.Equal(new string[] { "1", "2", "3" }, longRow);
            Assert.Equal(4, allColumns.Length);
        }

        [Fact]
        public void CountdownShowsWholeHoursAndStopsAtZero()
        {
            GameRun.Boot();

            // One day and two hours show as 26 hours, and a negative span is clamped to 00:00:00.
            Assert.Equal("26:03:04", StringUtils.formatTimeSpan(new TimeSpan(1, 2, 3, 4)));
            Assert.Equal("00:00:00", StringUtils.formatTimeSpan(TimeSpan.FromMilliseconds(-300)));
        }
    }
}
