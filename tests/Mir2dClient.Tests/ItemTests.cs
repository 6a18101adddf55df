/*
 * Drives the client end to end through item features: using, wearing and taking off package items,
 * the store, the shop, selling, auto-sell settings, skills, mining, forging, combining, luck
 * transfer and strengthening. Each test opens a Session, enters the main scene with Play, clicks
 * through the UI with Do and Pick, and waits with Until for client or server state to change. Has
 * reads the server's item records and Give adds records there, both under the World's lock, so
 * assertions check what the server holds. Records returned by Give belong to the server, so
 * changing their fields changes the server's data directly.
 */
extern alias server;
using System;
using System.Linq;
using Components.Entities;
using Mir2dPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mir2dClient.Tests
{
    public class ItemTests
    {
        // Waits until the list shows a row holding that item, then clicks the row; returns the row's item.
        private static HumItems Pick(Session s, string list, string item)
        {
            // row is assigned inside the Until lambda so that the match found on the last poll is
            // kept for the click below.
            GameObject row = null;
            // Polls the list's direct children for one whose ItemClickCtrl sender is a HumItems
            // with exactly that name; other senders match nothing.
            s.Until(() => (row = GameObject.Find(list).transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(
                o => o.GetComponents<ItemClickCtrl>().Any(c => (c.sender as HumItems)?.Items.Name == item))) != null);
            Host.Click(row);
            // Returns the client's copy of the item the row was built from, not the server record,
            // so later assertions on it see what the client was sent.
            return (HumItems)row.GetComponent<ItemClickCtrl>().sender;
        }

        // How many of that item the character has on the server: in the package (0), a worn slot or the store (-1).
        private static int Has(Session s, int hum, string item, int where = 0)
        {
            // Sums Count over every matching record, so split stacks add up and a missing item
            // gives 0; the read takes the same lock as Give.
            lock (s.World)
            {
                return s.World.HumItems.Where(i => i.HumIdx == hum && i.StoreWhere == where && i.Items.Name == item).Sum(i => i.Count);
            }
        }

        /// <summary>
        /// Adds count of the named item through the server World under its lock and returns the
        /// server's record, which tests change in place (DC, Luck) or read later.
        /// </summary>
        private static server::Components.Entities.HumItems Give(Session s, int hum, string item, int count = 1)
        {
            lock (s.World)
            {
                return s.World.GiveItem(hum, s.World.FindItem(item), count);
            }
        }

        [Fact]
        public void PackageItemIsDescribedUsedWornAndTakenOff()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Pack");
                s.Do("click btnPackage");
                // Picking the row opens the item description panel, whose name label also carries
                // the item type line.
                Pick(s, "PanelPackageItemList", "金创药(小量)");
                Assert.True(Session.Active("PanelItemDesc"));
                Assert.Contains("金创药(小量)", Session.Text("lblItemName"));
                Assert.Contains("物品类型：药品", Session.Text("lblItemName"));
                // btnDressOnItem is the description panel's action button; its label and effect
                // follow the item and list (use, 卸下, 取出, 购买).
                s.Do("click btnDressOnItem");
                // A new character holds 5 of this potion (the package-clear test expects 5), so
                // one use leaves 4.
                s.Until(() => Has(s, h.nIdx, "金创药(小量)") == 4);

                s.Frames(1.1f); // one use a second
                Pick(s, "PanelPackageItemList", "木剑");
                s.Do("click btnDressOnItem");
                // Wearing is checked on the server in slot 8, then on the client by that slot's
                // icon sprite changing.
                s.Until(() => Has(s, h.nIdx, "木剑", 8) == 1);
                s.Until(() => GameObject.Find("DressMask8").GetComponent<Image>().sprite?.name == "40");

                // Opening the character panel and calling DressDownItem for slot 8 shows the worn
                // sword's description, whose button now reads 卸下.
                s.Do("click btnHum", "call DressDownItem 8");
                Assert.Contains("木剑", Session.Text("lblItemName"));
                Assert.Equal("卸下", Session.Text("btnDressOnItem"));
                s.Do("click btnDressOnItem");
                // Taking it off puts one sword back in the package, and the package list shows its
                // row again.
                s.Until(() => Has(s, h.nIdx, "木剑") == 1);
                Pick(s, "PanelPackageItemList", "木剑");
            }
        }

        [Fact]
        public void ItemUseIsRefusedForAnotherJobALowLevelOrTheOtherSex()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Rules");
                Give(s, h.nIdx, "火球术");
                Give(s, h.nIdx, "攻杀剑术");
                Give(s, h.nIdx, "布衣(女)");
                s.Do("click btnPackage");
                Pick(s, "PanelPackageItemList", "火球术");
                s.Do("click btnDressOnItem");
                Assert.Equal("你不能学该职业书籍！", Session.Text("lblItemAlertMessage"));

                // Waits out the spacing between uses before trying the next item.
                s.Frames(1.1f);
                Pick(s, "PanelPackageItemList", "攻杀剑术");
                // Opening the book's description already shows a level warning; the use attempt
                // then replaces it with the skill-level refusal.
                Assert.Equal("你等级不够，穿不起这件装备！", Session.Text("lblItemAlertMessage"));
                s.Do("click btnDressOnItem");
                Assert.Equal("你等级不够，无法学习该技能！", Session.Text("lblItemAlertMessage"));

                s.Frames(1.1f);
                Pick(s, "PanelPackageItemList", "布衣(女)");
                Assert.Equal("性别不适合！", Session.Text("lblItemAlertMessage"));
                s.Do("click btnDressOnItem");
                // Half a second lets any server answer arrive; each item is still held once, so
                // neither was used.
                s.Frames(0.5f);
                Assert.Equal(1, Has(s, h.nIdx, "布衣(女)"));
                Assert.Equal(1, Has(s, h.nIdx, "攻杀剑术"));
            }
        }

        [Fact]
        public void ItemIsPutInTheStoreAndTakenOut()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Store");
                s.Do("click btnPackage");
                Pick(s, "PanelPackageItemList", "木剑");
                s.Do("click btnPutItemInstore");
                // The store is StoreWhere -1; the sword must be there before the store list is
                // opened.
                s.Until(() => Has(s, h.nIdx, "木剑", -1) == 1);

                s.Do("click btnOpenStore");
                Assert.True(Session.Active("PanelStore"));
                Pick(s, "PanelStoreItemList", "木剑");
                Assert.Equal("取出", Session.Text("btnDressOnItem"));
                s.Do("click btnDressOnItem");
                s.Until(() => Has(s, h.nIdx, "木剑") == 1);
                // Taking out moves the sword: the package gains it and the store count drops to 0.
                Assert.Equal(0, Has(s, h.nIdx, "木剑", -1));
            }
        }

        [Fact]
        public void ShopSellsByTypeForGoldOrDiamondsButNotWithoutTheGold()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Shop");
                // The dagger is picked from the shop page of btnStdMode2, the oil below from
                // btnStdMode7.
                s.Do("click btnShop", "click btnStdMode2");
                Pick(s, "PanelShopItemList", "匕首");
                Assert.Equal("购买", Session.Text("btnDressOnItem"));
                s.Do("click btnDressOnItem");
                s.Until(() => Has(s, h.nIdx, "匕首") == 1);
                // h is the server record, read directly: 200000 starting gold less the dagger's
                // 200 leaves 199800.
                Assert.Equal(200000 - 200, h.nGold);

                s.Do("click btnStdMode7");
                Pick(s, "PanelShopItemList", "战神油");
                s.Do("click btnDressOnItem");
                s.Until(() => Has(s, h.nIdx, "战神油") == 1);
                // The oil is paid in diamonds: 100 less 10 leaves 90.
                Assert.Equal(90, h.nGameDiamond);

                // Gold is changed on the server record only; opening the package refreshes the
                // client, and waiting for lblGoldNum makes sure the client's purchase check uses
                // 150.
                h.nGold = 150;
                s.Do("click btnPackage");
                s.Until(() => Session.Text("lblGoldNum") == "150");
                s.Do("click btnShop", "click btnStdMode2");
                Pick(s, "PanelShopItemList", "匕首");
                s.Do("click btnDressOnItem");
                // 150 is below the 200 price, so after half a second only the dagger bought
                // earlier is held.
                s.Frames(0.5f);
                Assert.Equal(1, Has(s, h.nIdx, "匕首"));
                Assert.Contains("战神油", Session.Text("lblBroadCastMessage"));
            }
        }

        [Fact]
        public void SoldItemIsGoneAfterTheConfirmAndPaysItsPrice()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Sell");
                s.Do("click btnPackage");
                Pick(s, "PanelPackageItemList", "木剑");
                // Selling asks first through ConfirmTips; nothing is sold until that is clicked.
                s.Do("click btnSellOutItem");
                Assert.True(Session.Active("ConfirmTips"));
                s.Do("click ConfirmTips");
                s.Until(() => Has(s, h.nIdx, "木剑") == 0);
                // The sword sells for 100: 200000 + 100.
                Assert.Equal(200000 + 100, h.nGold);
            }
        }

        [Fact]
        public void AutoSellSettingsAreSavedAndThePackageIsClearedByColour()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Clear");
                // The ring gets DC 1 on the server so that, unlike the plain 木剑, it is expected to
                // survive the clear by white colour below.
                Give(s, h.nIdx, "古铜戒指").DC = 1;
                s.Do("toggle checkWhite on", "toggle checkbook on", "click btnSave");
                Assert.Equal("设置保存成功！", Session.Text("lblSettingsMessage"));
                // Resetting the two flags and reading the XML back shows the choices were written
                // to the settings file under the test's own persistentDataPath; sellBlue stays
                // false as it was never ticked.
                GameSettings.sellWhite = GameSettings.sellBook = false;
                GameSettings.ReadXMLSettings();
                Assert.True(GameSettings.sellWhite && GameSettings.sellBook && !GameSettings.sellBlue);
                // The same choices reach the server as a per-character settings string.
                s.Until(() => s.World.ItemClearSettings.Any(c => c.sChrName == "Clear" && c.Settings == "0,-4"));

                // Clearing by white sells the sword for 100 gold while the ring and the 5 potions
                // stay.
                s.Do("toggle checkCWhite on", "click btnClearPackage");
                s.Until(() => Has(s, h.nIdx, "木剑") == 0);
                Assert.Equal(200000 + 100, h.nGold);
                Assert.Equal(1, Has(s, h.nIdx, "古铜戒指"));
                Assert.Equal(5, Has(s, h.nIdx, "金创药(小量)"));
            }
        }

        [Fact]
        public void SkillListShowsTheSkillAndItsToggleSwitchesIt()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Skill");
                s.Do("click btnSKill");
                // The new warrior's single skill row shows its name once the skill list arrives,
                // with its toggle on.
                s.Until(() => Session.Text("PanelSkillItemList/SkillItem(Clone)/SkillName") == "技能：基本剑术");
                Assert.True(Player.Resolve("PanelSkillItemList/SkillItem(Clone)/Toggle").GetComponent<Toggle>().isOn);
                s.Do("click PanelSkillItemList/SkillItem(Clone)/Toggle");
                s.Until(() => !Player.Resolve("PanelSkillItemList/SkillItem(Clone)/Toggle").GetComponent<Toggle>().isOn);
                // Single also requires exactly one magic record for the character; turning the
                // toggle off set its IsInUse to 0.
                Assert.Equal(0, s.World.HumMagics.Single(m => m.HumIdx == h.nIdx).IsInUse);
            }
        }

        [Fact]
        public void MiningFindsMineralsUntilItEnds()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Miner");
                // Time.timeScale 50 makes digs come quickly; Dispose sets it back to 1.
                Time.timeScale = 50;
                s.Do("call BeginDigMineral");
                s.Until(() => Session.Text("lblMineralMessage").StartsWith("你挖到了"));
                // The message is 你挖到了 followed by the item name; Substring(4) cuts those four
                // characters, so 你挖到了黑铁 gives 黑铁, of which one is held.
                Assert.Equal(1, Has(s, h.nIdx, Session.Text("lblMineralMessage").Substring(4)));
                // Waits for a second find of either mineral.
                s.Until(() => Has(s, h.nIdx, "黑铁") + Has(s, h.nIdx, "金矿") >= 2);
                Time.timeScale = 1;
                s.Until(() => Session.Text("lblMineralMessage").StartsWith("你挖到了")); // the find is shown for 3 seconds

                // After ending, time is sped up again so each half real second covers many game
                // seconds: the message must be gone and the mineral total must not change.
                s.Do("call EndDigMineral");
                Time.timeScale = 50;
                s.Frames(0.5f);
                Assert.Equal(string.Empty, Session.Text("lblMineralMessage"));
                int found = Has(s, h.nIdx, "黑铁") + Has(s, h.nIdx, "金矿");
                s.Frames(0.5f);
                Assert.Equal(found, Has(s, h.nIdx, "黑铁") + Has(s, h.nIdx, "金矿"));
            }
        }

        [Fact]
        public void WornWeaponIsForgedButNotWithoutGoldOrAWeapon()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Smith");
                // The sword is taken from the server package and put in slot 8 on the server only,
                // so the client has not been told it is worn.
                var sword = s.World.Package(h.nIdx).Single(i => i.Items.Name == "木剑");
                sword.StoreWhere = 8;
                s.Do("click btnBlackSmith", "click btnMakeWeapone"); // the worn items were never asked for
                Assert.Equal("请在主手上拿上要锻造的武器", Session.Text("lblMineralMessage"));

                // Opening the character and package panels fetches the worn and package lists the
                // forge reads.
                s.Do("click btnHum", "click btnPackage", "click btnBlackSmith");
                s.Until(() => GameSettings.humDressList.Count == 1 && GameSettings.humPackageList?.Count == 1);
                s.Do("click btnMakeWeapone", "click ConfirmTips"); // only potions: no 黑铁, no jewel
                s.Frames(0.5f);
                Assert.NotEqual("少侠，你的武器已经锻造完毕，请收下。", Session.Text("lblMineralMessage"));
                // The failed forge cost nothing: gold is still 200000.
                Assert.Equal(200000, h.nGold);

                Give(s, h.nIdx, "黑铁");
                Give(s, h.nIdx, "金项链");
                s.World.Random = new Random(0); // its first Next(100) is 72: the weapon does not break
                s.Do("click btnPackage", "click btnBlackSmith");
                // Three package rows: potions, 黑铁 and 金项链.
                s.Until(() => GameSettings.humPackageList.Count == 3);
                // ShowConfirmFrm draws temHumItems' icon: null here, as no item description was opened before
                s.Do("click btnMakeWeapone", "click ConfirmTips");
                s.Until(() => Session.Text("lblMineralMessage") == "少侠，你的武器已经锻造完毕，请收下。");
                // The forge raised MakeCount on the worn sword's server record and used up both
                // materials.
                Assert.Equal(1, sword.MakeCount);
                Assert.Equal(0, Has(s, h.nIdx, "黑铁") + Has(s, h.nIdx, "金项链"));

                // The client shows 100000, so the forge took 100000 of the 200000, and its worn
                // sword now carries MakeCount 1.
                s.Until(() => Session.Text("lblGoldNum") == "100000" && GameSettings.humDressList.Single().MakeCount == 1);
                // With 100000 left the next forge is refused at once, before any confirm.
                s.Do("click btnMakeWeapone");
                Assert.Equal("你的金币不足", Session.Text("lblMineralMessage"));

                // Moving the sword back to the package on the server and refreshing the character
                // panel leaves the client with no worn item.
                sword.StoreWhere = 0;
                s.Do("click btnHum");
                s.Until(() => GameSettings.humDressList.Count == 0);
                s.Do("click btnMakeWeapone");
                Assert.Equal("请在主手上拿上要锻造的武器", Session.Text("lblMineralMessage"));
            }
        }

        [Fact]
        public void CharmsBooksAndFragmentsAreCombined()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Maker");
                Give(s, h.nIdx, "初级符文", 3);
                Give(s, h.nIdx, "装备碎片", 5);
                Give(s, h.nIdx, "攻杀剑术", 3);
                // btnMakeFly turns the 初级符文 into one 双倍经验卷.
                s.Do("click btnBlackSmith", "click btnMakeFly");
                s.Until(() => Session.Text("lblMineralMessage") == "合成成功！");
                Assert.Equal(1, Has(s, h.nIdx, "双倍经验卷"));

                // With 5 装备碎片 the first fragment combine is expected to succeed and the second to
                // fail.
                s.Do("click btnMakeEquip");
                s.Until(() => Session.Text("lblMineralMessage") == "合成碎片成功！");
                s.Do("click btnMakeEquip");
                s.Until(() => Session.Text("lblMineralMessage") == "合成碎片失败！");

                // The book combine costs 50 diamonds: 100 − 50 = 50.
                s.Do("click btnBlackSmith", "click btnMakeBook");
                s.Until(() => Session.Text("lblMineralMessage") == "合成书籍成功！");
                Assert.Equal(50, h.nGameDiamond);

                // 49 is one short of the 50 needed; the refusal shows at once, with no wait.
                h.nGameDiamond = 49;
                s.Do("click btnPackage");
                s.Until(() => Session.Text("lblDiamondNum") == "49");
                s.Do("click btnBlackSmith", "click btnMakeBook");
                Assert.Equal("合成书籍需要50元宝！", Session.Text("lblMineralMessage"));
            }
        }

        [Fact]
        public void LuckOfTheWornWeaponIsPassedOnForFiftyDiamonds()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Luck");
                var sword = s.World.Package(h.nIdx).Single(i => i.Items.Name == "木剑");
                // The worn sword gets Luck 2 on the server; the dagger picked next is to receive
                // it.
                sword.StoreWhere = 8;
                sword.Luck = 2;
                var dagger = Give(s, h.nIdx, "匕首");
                s.Do("click btnPackage");
                Pick(s, "PanelPackageItemList", "匕首");
                s.Do("click btnChangeLuckItem");
                Assert.True(Session.Active("PanelChangeLuckItem"));
                // ChangeItemLuckToNewItem is called directly, then confirmed.
                s.Do("call ChangeItemLuckToNewItem");
                s.Do("click ConfirmTips");
                s.Until(() => Session.Text("lblItemLuckAlertMessage") == "传承成功！");
                // Luck moves rather than copies: dagger 2, sword 0, and 50 of the 100 diamonds
                // spent.
                Assert.Equal(2, dagger.Luck);
                Assert.Equal(0, sword.Luck);
                Assert.Equal(50, h.nGameDiamond);

                h.nGameDiamond = 49;
                s.Do("click btnPackage");
                s.Until(() => Session.Text("lblDiamondNum") == "49");
                // With 49 diamonds the transfer is refused before the confirm dialog opens.
                s.Do("call ChangeItemLuckToNewItem");
                Assert.Equal("传承需要50元宝", Session.Text("lblItemLuckAlertMessage"));
                Assert.False(Session.Active("ConfirmTips"));
            }
        }

        [Fact]
        public void JewelIsStrengthenedWithTheChosenFigureForDiamonds()
        {
            using (Session s = new Session())
            {
                var h = s.Play("Power");
                // Any exception logged here fails the test through the Session's output check.
                s.Do("call ShowPowerEquipPanel", "click btnPowerWeapone"); // no item chosen yet
                var necklace = Give(s, h.nIdx, "金项链");
                s.Do("click btnPackage");
                Pick(s, "PanelPackageItemList", "金项链");
                s.Do("click btnPowerEquipItem");
                Assert.True(Session.Active("PowerEquipPanel"));
                // Dropdown index 2 is expected to raise MAC by 1 on the server record, count one
                // strengthen in MakeCount and cost 1 diamond (100 → 99).
                s.Do("choose ddlPower 2", "click btnPowerWeapone", "click ConfirmTips");
                s.Until(() => Session.Text("lblPowerEquipMessage") == "强化成功！");
                Assert.Equal(1, necklace.MAC);
                Assert.Equal(1, necklace.MakeCount);
                Assert.Equal(99, h.nGameDiamond);

                h.nGameDiamond = 0;
                s.Do("click btnPackage");
                s.Until(() => Session.Text("lblDiamondNum") == "0");
                // shown is the client's copy from the refreshed package, so it carries the earlier
                // strengthen.
                HumItems shown = Pick(s, "PanelPackageItemList", "金项链");
                s.Do("click btnPowerEquipItem", "choose ddlPower 0", "click btnPowerWeapone");
                Assert.Equal("你的元宝不够！", Session.Text("lblPowerEquipMessage"));
                // The refused attempt with index 0 changed nothing: MAC stays 1 and DC stays 0.
                Assert.Equal(1, shown.MAC);
                Assert.Equal(0, shown.DC);
            }
        }
    }
}
