/*
 * Sends ServerManager requests to a freshly started game server and checks the status and reply
 * fields they leave behind. Replies come back asynchronously, so each test waits for them with
 * RunFramesUntil.
 */
using System;
using System.Threading;
using DeJson;
using msg.from;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServerTests
    {
        // A fresh engine whose server setting points at a fresh server stand-in, and a device id as the welcome screen stores it.
        static void BootWithServer()
        {
            GameRun.Boot();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
            UID.UDID();
        }

        /// <summary>
        /// Polls done up to 1000 times, each round one engine frame and a 5 ms sleep, so both
        /// main-loop callbacks and network work get time; the final assert fails the test if
        /// nothing arrived.
        /// </summary>
        static void RunFramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(5);
            }
            Assert.True(done(), "no reply in time");
        }

        [Fact]
        public void UnreachableServerGivesAnErrorStatus()
        {
            BootWithServer();
            // Repoints the server setting after boot, so the request cannot be answered and the
            // connection error path runs.
            PlayerPrefs.SetString("ServerUrl", "http://127.0.0.1:1/");
            // The placeholder lets even a null status from the callback end the wait; the NotNull
            // below then checks it.
            string status = "unanswered";
            ServerManager.Instance.GET(10011, Serializer.Serialize(new SelectWellFromMsg()), (s, t) => { status = s; });
            RunFramesUntil(() => status != "unanswered");

            Assert.NotNull(status);
            Assert.Equal(ServerStatus.NoNetWork, ServerManager.serverStatus);
        }

        [Fact]
        public void ReceiptIsRefused()
        {
            BootWithServer();
            ServerManager manager = ServerManager.Instance;
            manager.ValidatingReceipts("{\"productId\":\"gems_pack\"}", "1", "gems_pack", "1700000000_1", false);
            RunFramesUntil(() => manager.validateOrderToMsg != null);

            Assert.NotNull(manager.initCenterServerToMsg);
            Assert.NotEqual(1, manager.validateOrderToMsg.ret);
            Assert.Equal(0, manager.validateOrderToMsg.gems);
            Assert.Equal("1700000000_1", manager.validateOrderToMsg.receipt_idx);
        }
    }
}
