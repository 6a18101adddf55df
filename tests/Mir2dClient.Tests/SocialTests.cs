/*
 * Covers the social side of the main scene: ranking, arena, chat, the system message, the sale
 * house, sign-in, recharge cards and the web pages behind buttons. Tests enter as the character
 * Hero, often after changing its server record or the World first, so the client sees the changed
 * state when the scene loads. PutUp adds sales straight into the server World, and assertions read
 * World.Sales, packages and diamonds to check what the server did.
 */
extern alias server;
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Mir2dPlayer;
using server::M2PhotonServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using HumData = server::Components.Entities.HumData;

namespace Mir2dClient.Tests
{
    public class SocialTests
    {
        /// <summary>Puts one of the kind up for sale by that character in the server world.</summary>
        private static void PutUp(World w, HumData hum, string kind, int hoursAgo = 0)
        {
            // Gives one item of that kind to the character and wraps that server record in a sale
            // priced 5 diamonds.
            w.PutItemInSale(new server::Components.Entities.Sale { HumItems = w.GiveItem(hum.nIdx, w.FindItem(kind), 1), Diamond = 5 });
            // Sales.Last() is taken as the sale just added; AddTime goes back hoursAgo hours, so
            // 25 makes it a day and an hour old.
            w.Sales.Last().AddTime = DateTime.Now.AddHours(-hoursAgo);
        }

        [Fact]
        public void RankingShowsAnotherPlayersCharacterAndWornItems()
        {
            using (Session s = new Session())
            {
                s.Play("Hero");
                s.Do("click btnTopLevel");
                // Three ranking rows; the first row's labels show the top character's name and
                // level.
                s.Until(() => Session.Rows("PanelTopLevelItemList") == 3);
                Assert.Equal("法神小雪 VIP 0", Session.Text("PanelTopLevelItemList/JJCItem(Clone)/HumName"));
                Assert.Equal("等级：30", Session.Text("PanelTopLevelItemList/JJCItem(Clone)/HumPKPoint"));

                // btnPK in a ranking row opens that character's details; the wait is for slot 8 to
                // get a clickable item.
                s.Do("click PanelTopLevelItemList/JJCItem(Clone)/btnPK");
                s.Until(() => Player.Resolve("OtherDress8").GetComponents<ItemClickCtrl>().Any());
                Assert.Equal(World.WizardName, Session.Text("lblOtherCharName"));
                Assert.Equal("职业：法师", Session.Text("lblOtherJob"));
                Assert.StartsWith("法术：", Session.Text("lblOtherDC"));
                // The other character wears two items, in slots 8 and 4, each with its own icon.
                Assert.Equal(2, GameSettings.otherHumDressList.Count);
                Assert.Equal("42", Player.Resolve("OtherDressMask8").GetComponent<Image>().sprite.name);
                Assert.Equal("53", Player.Resolve("OtherDressMask4").GetComponent<Image>().sprite.name);
            }
        }

        [Fact]
        public void ArenaListsHonourAndFightsAnotherPlayer()
        {
            using (Session s = new Session())
            {
                s.Play("Hero");
                Time.timeScale = 50;
                s.Do("click btnJJC");
                s.Until(() => Session.Rows("PanelJJCItemList") == 3);
                Assert.Equal("荣誉值：120", Session.Text("PanelJJCItemList/JJCItem(Clone)/HumPKPoint"));

                s.Do("click PanelJJCItemList/JJCItem(Clone)/btnPK");
                // the fight ends with 开始搜索新的怪物, then ContinueFight runs 2 s later: no map entered, no monster, it waits
                s.Until(() => Session.Text("lblFightMessage") == "开始搜索新的怪物......");
                // At timeScale 50, 0.2 real seconds is 10 game seconds, well past ContinueFight's
                // 2 s delay, yet the message is unchanged.
                s.Frames(0.2f);
                Assert.Equal("开始搜索新的怪物......", Session.Text("lblFightMessage"));
            }
        }

        [Fact]
        public void ArenaAllowsTenFightsADay()
        {
            using (Session s = new Session())
            {
                // Ten fights are already used before entering, so the fight is refused: the list
                // stays open and no fight message appears.
                s.World.GetHum("Hero").JjcFightCount = 10;
                s.Play("Hero");
                s.Do("click btnJJC");
                s.Until(() => Session.Rows("PanelJJCItemList") == 3);

                s.Do("click PanelJJCItemList/JJCItem(Clone)/btnPK");
                Assert.Contains("今日竞技场次数已经用完", Session.Text("lblBroadCastMessage"));
                Assert.True(Session.Active("PanelJJCList"));
                s.Frames(0.5f);
                Assert.Equal(string.Empty, Session.Text("lblFightMessage"));
            }
        }

        [Fact]
        public void ChatLineIsShownAndAnotherPlayersLineArrives()
        {
            using (Session s = new Session())
            {
                s.Play("Hero");
                s.Do("click btnScene", "type txtTalkContent hi", "click btnTalkSubmit");
                Assert.Contains("【Hero】：hi", Session.Text("lblBroadCastMessage"));

                // A second Photon peer plays another client; OpCustom is retried until it accepts
                // the request, as Connect opens the connection asynchronously.
                PhotonPeer other = new PhotonPeer(null, ConnectionProtocol.Tcp);
                other.Connect(null, "M2PhotonServer");
                OperationRequest speak = Operations.SpeakBroadCast(new Components.Entities.Speak { SpeakContent = "【路人】：你好" });
                s.Until(() => other.OpCustom(speak.OperationCode, speak.Parameters, true));
                // The other client's line reaches this client's broadcast label.
                s.Until(() => Session.Text("lblBroadCastMessage").Contains("【路人】：你好"));
                other.Disconnect();
            }
        }

        [Fact]
        public void ChatIgnoresEmptyLinesAndLinesWithinTwoSeconds()
        {
            using (Session s = new Session())
            {
                s.Play("Hero");
                // Submitting an empty box sends nothing.
                s.Do("click btnScene", "click btnTalkSubmit");
                Assert.DoesNotContain("【Hero】", Session.Text("lblBroadCastMessage"));

                // The second line comes within two seconds of the first and is dropped.
                s.Do("type txtTalkContent one", "click btnTalkSubmit", "type txtTalkContent two", "click btnTalkSubmit");
                Assert.DoesNotContain("two", Session.Text("lblBroadCastMessage"));

                // After 2 s the box still holds two, so submitting again sends it.
                s.Frames(2);
                s.Do("click btnTalkSubmit");
                Assert.Contains("【Hero】：two", Session.Text("lblBroadCastMessage"));
            }
        }

        [Fact]
        public void EnteringTheMainSceneShowsTheSystemMessage()
        {
            using (Session s = new Session())
            {
                // Set before Play so the message is sent on entering the main scene.
                s.World.SystemMessage = "今晚八点攻城";
                s.Play("Hero");
                s.Until(() => Session.Text("lblBroadCastMessage").Contains("今晚八点攻城"));
            }
        }

        [Fact]
        public void SaleHouseListsSalesByType()
        {
            using (Session s = new Session())
            {
                // With the sale of 金项链 by 道尊青云 already in the World, the wizard's dagger makes two
                // rows; rows are named by index.
                PutUp(s.World, s.World.FindHum(World.WizardName), "匕首");
                s.Play("Hero");
                s.Do("click btnPaimai");
                s.Until(() => Session.Rows("PanelSaleItemList") == 2);
                Assert.Equal("金项链", Session.Text("PanelSaleItemList/1/ItemName"));
                Assert.Equal("卖家：道尊青云", Session.Text("PanelSaleItemList/1/ItemSaler"));

                // The weapon filter leaves only the dagger.
                s.Do("click Sale/btnWeaponType");
                s.Until(() => Session.Rows("PanelSaleItemList") == 1);
                Assert.Equal("匕首", Session.Text("PanelSaleItemList/0/ItemName"));
            }
        }

        [Fact]
        public void SaleHouseShowsTenSalesAPage()
        {
            using (Session s = new Session())
            {
                // 15 sales plus the existing one make 16: page one shows 10 with btnNext, page two
                // the other 6, ending with the necklace at index 5, and btnLast appears.
                for (int i = 0; i < 15; i++)
                {
                    PutUp(s.World, s.World.FindHum(World.TaoistName), "黑铁");
                }
                s.Play("Hero");
                s.Do("click btnPaimai");
                s.Until(() => Session.Rows("PanelSaleItemList") == 10);
                Assert.True(Session.Active("btnNext"));
                Assert.False(Session.Active("btnLast"));

                s.Do("click btnNext");
                s.Until(() => Session.Rows("PanelSaleItemList") == 6);
                Assert.Equal("金项链", Session.Text("PanelSaleItemList/5/ItemName"));
                Assert.True(Session.Active("btnLast"));
            }
        }

        [Fact]
        public void PackageItemIsPutUpForSaleForAOneDiamondFee()
        {
            using (Session s = new Session())
            {
                HumData hum = s.Play("Hero");
                s.Do("click btnPackage");
                s.Until(() => Session.Rows("PanelPackageItemList") > 0);
                // The first package row is the potion stack (StdMode 0).
                s.Do("click GridItem(Clone)", "click btnShowPutItemInSale");
                Assert.True(Session.Active("PanelPutItemInSale"));

                // Two potions at 7 diamonds; the fee takes 100 to 99, and 5 − 2 = 3 potions stay
                // in the package.
                s.Do("type txtItemInSaleNum 2", "type txtItemInSalePrice 7", "click btnPutItemInSale");
                s.Until(() => Session.Text("PanelSaleItemList/0/ItemName") == "金创药(小量)");
                var sale = s.World.Sales.Single(x => x.Saler == "Hero");
                Assert.Equal(new[] { 2, 7 }, new[] { sale.HumItems.Count, sale.Diamond });
                Assert.Equal(99, hum.nGameDiamond);
                Assert.Equal(3, s.World.Package(hum.nIdx).Single(i => i.Items.StdMode == 0).Count);
            }
        }

        [Fact]
        public void PutUpChecksCountPriceFeeAndHeldCount()
        {
            using (Session s = new Session())
            {
                HumData hum = s.World.GetHum("Hero");
                // Zero diamonds lets the fee check fail; the count and price checks come before
                // it.
                hum.nGameDiamond = 0;
                s.Play("Hero");
                s.Do("click btnPackage");
                s.Until(() => Session.Rows("PanelPackageItemList") > 0);
                s.Do("click GridItem(Clone)", "click btnShowPutItemInSale");

                s.Do("type txtItemInSaleNum 0", "type txtItemInSalePrice 7", "click btnPutItemInSale");
                Assert.Equal("数量必须大于等于1", Session.Text("lblItemSaleAlertMessage"));
                s.Do("type txtItemInSaleNum 1", "type txtItemInSalePrice 0", "click btnPutItemInSale");
                Assert.Equal("价格必须大于等于1", Session.Text("lblItemSaleAlertMessage"));
                s.Do("type txtItemInSalePrice 7", "click btnPutItemInSale");
                Assert.Equal("手续费需要1元宝", Session.Text("lblItemSaleAlertMessage"));

                // Five diamonds cover the fee once the refresh reaches the client; 6 is more than
                // the 5 potions held.
                hum.nGameDiamond = 5;
                s.Do("click btnPackage");
                s.Until(() => GameSettings.humData.nGameDiamond == 5);
                s.Do("type txtItemInSaleNum 6", "click btnPutItemInSale");
                Assert.Equal("数量超过了该物品的数目", Session.Text("lblItemSaleAlertMessage"));
                // Nothing reached the server: there is no sale by Hero.
                s.Frames(0.3f);
                Assert.DoesNotContain(s.World.Sales, x => x.Saler == "Hero");
            }
        }

        [Fact]
        public void BuyingASaleMovesTheItemAndTheDiamonds()
        {
            using (Session s = new Session())
            {
                HumData hum = s.Play("Hero");
                HumData taoist = s.World.FindHum(World.TaoistName);
                int taoistDiamonds = taoist.nGameDiamond;
                s.Do("click btnPaimai");
                s.Until(() => Session.Rows("PanelSaleItemList") == 1);
                // Buying asks through ConfirmTips first.
                s.Do("click PanelSaleItemList/0/btnBuy");
                Assert.True(Session.Active("ConfirmTips"));

                s.Do("click ConfirmTips");
                s.Until(() => s.World.Sales.Count == 0);
                Assert.Contains(s.World.Package(hum.nIdx), i => i.Items.Name == "金项链");
                // The sale costs 20: the buyer is left with 80 and the seller gains 20.
                Assert.Equal(80, hum.nGameDiamond);
                Assert.Equal(taoistDiamonds + 20, taoist.nGameDiamond);
            }
        }

        [Fact]
        public void BuyingWithoutEnoughDiamondsIsRefused()
        {
            using (Session s = new Session())
            {
                // 19 is one short of the sale's 20 diamonds.
                s.World.GetHum("Hero").nGameDiamond = 19;
                s.Play("Hero");
                s.Do("click btnPaimai");
                s.Until(() => Session.Rows("PanelSaleItemList") == 1);
                s.Do("click PanelSaleItemList/0/btnBuy", "click ConfirmTips");
                Assert.Equal("你的元宝不足", Session.Text("lblItemAlertMessage"));
                s.Frames(0.3f);
                Assert.Single(s.World.Sales);
            }
        }

        [Fact]
        public void OwnSaleOlderThanADayIsTakenDown()
        {
            using (Session s = new Session())
            {
                HumData hum = s.World.GetHum("Hero");
                // Hero's own 25-hour-old sale lists first, and its btnBuy reads 撤下.
                PutUp(s.World, hum, "匕首", 25);
                s.Play("Hero");
                s.Do("click btnPaimai");
                s.Until(() => Session.Rows("PanelSaleItemList") == 2);
                Assert.Equal("撤下", Session.Text("PanelSaleItemList/0/btnBuy"));

                // Taking it down removes the sale and returns the dagger to Hero's package.
                s.Do("click PanelSaleItemList/0/btnBuy");
                s.Until(() => s.World.Sales.Count == 1);
                Assert.Contains(s.World.Package(hum.nIdx), i => i.Items.Name == "匕首");
            }
        }

        [Fact]
        public void DailySignInWorksOnceADay()
        {
            using (Session s = new Session())
            {
                s.Play("Hero");
                s.Do("click btnHumSign");
                s.Until(() => Session.Text("lblSettingsMessage") == "签到成功！");
                s.Do("click btnHumSign");
                s.Until(() => Session.Text("lblSettingsMessage") == "每天只能签到一次！");
            }
        }

        [Fact]
        public void RechargeCardIsRefusedUnlessKnownAndThenChargesTheAccount()
        {
            using (Session s = new Session())
            {
                // Logging in as test first fills GameSettings.User, whose Ubalance the recharge
                // updates.
                s.Do("type userName test", "type userPwd 123456", "click loginSubmit");
                s.Until(() => Host.Lines.Contains("LoadLevel: GameSelCharactorPhone"));
                s.Play("Hero");
                s.Do("type txtCDK C1", "type txtPwd P1", "click btnSubmitCDK");
                // An unknown card gets the same message as a used one.
                s.Until(() => Session.Text("txtCKDMessage") == "充值卡已经使用过了！");

                // Once registered with 50, the card is accepted and the balance shows 50.
                s.World.AddCard("C1", "P1", 50);
                s.Do("click btnSubmitCDK");
                s.Until(() => Session.Text("txtCKDMessage") == "礼包领取成功！");
                s.Until(() => GameSettings.User.Ubalance == 50);
            }
        }

        [Fact]
        public void VipHelpAndReferralButtonsOpenTheirPages()
        {
            using (Session s = new Session())
            {
                HumData hum = s.Play("Hero");
                s.Do("click btnVIP");
                Assert.EndsWith("/Vip.html", Host.LastUrl);
                s.Do("click btnBuyVIP");
                Assert.EndsWith("/vip.html", Host.LastUrl);
                s.Do("click btnHelp");
                Assert.EndsWith("/Help.html", Host.LastUrl);
                s.Do("click btnTuijian");
                // The referral link carries 000 and the character index: index 7 gives id=0007.
                Assert.EndsWith("/tuijian.html?id=000" + hum.nIdx, Host.LastUrl);
            }
        }
    }
}
