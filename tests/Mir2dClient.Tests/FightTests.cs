extern alias server;
using System;
using System.Linq;
using Mir2dPlayer;
using UnityEngine;
using Xunit;

namespace Mir2dClient.Tests
{
    public class FightTests
    {
        private const string Searching = "开始搜索新的怪物......";

        private static string Fight
        {
            get { return Session.Text("lblFightMessage"); }
        }

        [Fact]
        public void CharacterPanelShowsTheNewWarrior()
        {
            using (Session s = new Session())
            {
                s.Play("小明");
                Assert.Equal("等级：1", Session.Text("lblLevel"));
                Assert.Equal("职业：战士", Session.Text("lblJob"));
                Assert.Equal("攻击：1-2", Session.Text("lblDC"));
                Assert.Equal("防御：0-1", Session.Text("lblAC"));
                Assert.Equal("200000", Session.Text("lblGoldNum"));
                Assert.Equal("100", Session.Text("lblDiamondNum"));
            }
        }

        [Fact]
        public void VipShowsTheMoneyAgainstTheNextLevel()
        {
            using (Session s = new Session())
            {
                server::Components.Entities.HumData hum = s.Play("小明");
                foreach (var (money, shown) in new[] { (9, "9/10"), (10, "10/30"), (35, "35/50"), (1999, "1999/2000"), (2500, "2500/2000") })
                {
                    lock (s.World)
                    {
                        hum.nBindGold = money;
                    }
                    s.Do("play 小明");
                    s.Until(() => Session.Text("lblVip") == shown);
                }
            }
        }

        [Fact]
        public void FightInTheChosenMapGoesOnUntilEnded()
        {
            using (Session s = new Session())
            {
                Time.timeScale = 10;
                server::Components.Entities.HumData hum = s.Play("小明");
                s.Do("click btnScene1");
                s.Until(() => Fight.StartsWith("小明 遇到了 "));
                s.Until(() => Session.Text("lblHumLife").EndsWith("/45") && new[] { "鸡", "鹿", "稻草人" }.Contains(Session.Text("lblMonsterCharName")));
                s.Until(() => Fight == Searching);
                s.Until(() => Fight.StartsWith("小明 遇到了 "));
                s.Until(() => Fight == Searching);
                s.Do("click btnEndFight");
                Assert.Equal(string.Empty, Fight);
                Assert.Equal(string.Empty, Session.Text("lblMonsterCharName"));
                s.Frames(0.5f);
                Assert.Equal(string.Empty, Fight);
                Assert.True(hum.TotalFightCount < 3600);
            }
        }

        [Fact]
        public void NoFightSecondsLeftRefusesFightAndAutoFight()
        {
            using (Session s = new Session())
            {
                lock (s.World)
                {
                    s.World.GetHum("小明").TotalFightCount = 0;
                    s.World.GetHum("小明").TowerFightCount = 1;
                }
                s.Play("小明");
                s.Do("click btnScene1");
                Assert.Equal("今天战斗次数已经用完！", Session.Text("lblSystemMessage"));
                Assert.False(Session.Active("btnStartFight"));

                s.Do("click btnAutoFight");
                Assert.Equal("今天战斗次数用完，请晚上12点后再离线挂机！", Session.Text("lblSettingsMessage"));
                Assert.False(Host.QuitRequested);
                s.Frames(0.3f);
                Assert.Equal(string.Empty, Fight);
                Assert.Empty(s.World.AutoFights);

                Time.timeScale = 20; // the tower counts its lives, not the fight seconds
                s.Do("click btnTowerFight");
                s.Until(() => Session.Text("lblSystemMessage") == "通天塔战斗已经失败！");
            }
        }

        [Fact]
        public void TowerIsFoughtUntilTheLivesAreOut()
        {
            using (Session s = new Session())
            {
                Time.timeScale = 20;
                lock (s.World)
                {
                    s.World.GetHum("小明").TowerFightCount = 1;
                }
                s.Play("小明");
                s.Do("click btnTowerFight");
                Assert.Equal("进入通天塔.....", Session.Text("lblSystemMessage"));
                s.Until(() => Fight.StartsWith("小明 遇到了 沃玛教主"));
                s.Until(() => Session.Text("lblSystemMessage") == "通天塔战斗已经失败！");
                Assert.False(Session.Active("btnTowerFight"));
                Assert.Equal(string.Empty, Fight);
            }
        }

        [Fact]
        public void AutoFightQuitsAndItsResultIsShownOnReturn()
        {
            using (Session s = new Session())
            {
                var hum = s.Play("小明");
                s.Do("click btnAutoFight");
                Assert.True(Host.QuitRequested);
                Assert.Contains("Quit", Host.Lines);
                s.Until(() => s.World.AutoFights.Any(a => a.sChrName == "小明"));
                lock (s.World)
                {
                    s.World.AutoFights[0].OffLineTime = DateTime.Now.AddMinutes(-10.5);
                }

                s.Do("play 小明");
                s.Until(() => Session.Text("lblBroadCastMessage").StartsWith("【系统】：离线挂机"));
                s.Frames(0.3f);
                // the panel shows the figures after the offline fight
                Assert.True(hum.TotalFightCount < 3600);
                Assert.StartsWith("剩余战斗秒数:" + hum.TotalFightCount + "秒", Session.Text("lblTotalFightSeconds"));
                Assert.Equal(hum.ablility.Exp + "/" + hum.ablility.MaxExp, Session.Text("lblHumExp"));
            }
        }

        [Fact]
        public void ReturnHumListLoadsTheCharacterList()
        {
            using (Session s = new Session())
            {
                s.Play("小明");
                s.Do("call ReturnHumList");
                s.Until(() => Host.Lines.Contains("LoadLevel: 1"));
                s.Frames(0.1f);
                Assert.DoesNotContain(Host.SceneObjects(), o => o.name == "GameLogic");
            }
        }

        [Fact]
        public void LostConnectionComesBackAndTheFightGoesOn()
        {
            using (Session s = new Session())
            {
                Time.timeScale = 20;
                s.Play("小明");
                s.Do("click btnScene1");
                s.Until(() => Fight.StartsWith("小明 遇到了 "));
                s.Server.DropClients();
                s.Until(() => Fight == Searching);
                Time.timeScale = 1;
                s.Until(() => Session.Text("lblSystemMessage") == "离线重连");
                Assert.True(Game.isConnected);
                s.Until(() => Fight.StartsWith("小明 遇到了 "));
            }
        }
    }
}
