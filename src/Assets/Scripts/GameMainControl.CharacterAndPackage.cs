/*
 * Keeps the main menu's character, package, store and shop views in step with the server. Server
 * replies arrive through the OnGet...EventCallback methods, which copy data held in GameSettings
 * into labels and item grids. Button handlers send requests through Game.SendMessage using
 * Operations builders. The flags isInhumData, isInPackage, isInshop, isInstore and isInSale record
 * which view is open; the panel-switching methods set them, and CheckItemDescButtonState reads
 * them to pick the item description panel's buttons, so a panel method has to run before an item
 * is inspected. Auto-sell toggles are loaded from and saved to XML through GameSettings and sent
 * as a comma-separated shape list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Components.Entities;
using Components.Enumerations;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleFramework;

/// <summary>
/// 游戏主菜单处理类
/// </summary>
public partial class GameMainControl : MonoBehaviour
{
    #region 提示信息

    /// <summary>
    /// Passes the sender's string form to ShowButtonTips as the key for the tip text.
    /// </summary>
    private void Button_MouseEnterEvent(object sender)
    {
        ShowButtonTips(sender.ToString());
    }

    /// <summary>
    /// Hides any tip shown by the enter handler, whatever the sender is.
    /// </summary>
    private void Button_MouseExitEvent(object sender)
    {
        HideBtnToolTips();
    }

    #endregion

    #region 防止加速

    private void OnSpeedHackDetected()
    {
    }

    #endregion

    #region 设置鼠标
    private void SetGameCursor()
    {
        // A hotspot of Vector2.zero makes the texture's top-left corner the click point, and
        // CursorMode.Auto lets Unity use a hardware cursor where the platform supports one.
        Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
    }

    #endregion

    #region 角色数据


    /// <summary>
    /// The event payload is ignored; the labels are redrawn entirely from GameSettings.
    /// </summary>
    private void OnGetHumDataEventCallback(EventBase eb)
    {
        ShowHumDataInfo();
    }

    /// <summary>
    /// The name label is always updated, but the stats are filled only when the login name matches
    /// humData.sChrName, so data for a different character leaves the stat labels as they were.
    /// </summary>
    private void ShowHumDataInfo()
    {
        lblCharName.text = GameSettings.sCharName;
        if (AppConst.IsPhoneClient)
        {
            lblHumCharName.text = GameSettings.sCharName;
        }
        if (GameSettings.sCharName == GameSettings.humData.sChrName)
        {
            lblLevel.text = "等级：" + GameSettings.humData.ablility.Level;
            // GetJobString also writes the attack labels as a side effect; false selects this
            // player's own labels rather than the lblOther pair.
            lblJob.text = "职业：" + GetJobString((JobTypeEnums)GameSettings.humData.btJob,
                GameSettings.humData.ablility, false);
            lblAC.text = "防御：" + GameSettings.humData.ablility.AC + "-" + GameSettings.humData.ablility.MaxAc;
            lblMC.text = "魔防：" + GameSettings.humData.ablility.MAC + "-" + GameSettings.humData.ablility.MaxMac;


            // lblGoldNum may be absent from the layout, so it is checked before use; lblDiamondNum
            // is not checked.
            if (lblGoldNum != null)
            {
                lblGoldNum.text = string.Empty + GameSettings.humData.nGold;
            }

            lblDiamondNum.text = string.Empty + GameSettings.humData.nGameDiamond;

            // Cached in the maxExp field for use by other parts of this class.
            maxExp = GameSettings.humData.ablility.MaxExp;
            GameObject imgvipNum = GameObject.Find("imgVipNum");
            if (imgvipNum != null)
            {
                // The sprite path is built from the VIP level, e.g. level 3 gives
                // "VIPNum/VipNum3", loaded from a Resources folder.
                imgvipNum.GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("VIPNum/" + "VipNum" + GetVipLevel(GameSettings.humData.nBindGold));
            }
            // Shows nBindGold against the threshold GetNextVipNum returns for the current VIP
            // level, so nBindGold acts as the VIP progress value.
            lblVip.text = GameSettings.humData.nBindGold + "/" + GetNextVipNum(GetVipLevel(GameSettings.humData.nBindGold));
            if (humBg != null)
            {
                // On phone clients the portrait depends on job and sex: warrior uses textures 1/2,
                // wizard 3/4, Taoist 5/6, with btSex true picking the odd number; any other job
                // leaves the sprite unchanged. Other clients pick only between 1 and 2 by sex.
                if (AppConst.IsPhoneClient)
                {
                    if (GameSettings.humData.btJob == (int) JobTypeEnums.Warrior)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture1;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture2;
                        }
                    }
                    else if (GameSettings.humData.btJob == (int) JobTypeEnums.Wizard)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture3;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture4;
                        }
                    }
                    else if (GameSettings.humData.btJob == (int) JobTypeEnums.Taos)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture5;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture6;
                        }
                    }
                }
                else
                {
                    if (GameSettings.humData.btSex)
                    {
                        humBg.GetComponent<Image>().sprite = humBgTexture1;
                    }
                    else
                    {
                        humBg.GetComponent<Image>().sprite = humBgTexture2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the job's display name and fills the attack label with the job's main stat range: DC
    /// for warriors, MC for wizards and SC for Taoists. The SC label is cleared. isOther selects
    /// the lblOther labels used when viewing another player. An unknown job returns the fallback
    /// name and leaves every label untouched.
    /// </summary>
    private string GetJobString(JobTypeEnums job, Ability ablility, bool isOther)
    {
        switch (job)
        {
            case JobTypeEnums.Warrior:
                if (isOther)
                {
                    lblOtherDC.text = "攻击：" + ablility.DC + "-" + ablility.MaxDc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "攻击：" + ablility.DC + "-" + ablility.MaxDc;
                    lblSC.text = string.Empty;
                }
                return "战士";
            case JobTypeEnums.Wizard:
                if (isOther)
                {
                    lblOtherDC.text = "法术：" + ablility.MC + "-" + ablility.MaxMc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "法术：" + ablility.MC + "-" + ablility.MaxMc;
                    lblSC.text = string.Empty;
                }
                return "法师";
            case JobTypeEnums.Taos:
                if (isOther)
                {
                    lblOtherDC.text = "道术：" + ablility.SC + "-" + ablility.MaxSc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "道术：" + ablility.SC + "-" + ablility.MaxSc;
                    lblSC.text = string.Empty;
                }
                return "道士";
            default:
                return "神秘职业";
        }
    }

    #endregion

    #region 设置

    private void BindSettings()
    {
        // Copies the four auto-sell flags into their toggles; ShowFightUI calls this right after
        // ReadXMLSettings, so the toggles show what was last saved.
        if (GameSettings.sellBlue)
        {
            checkBlue.isOn = true;
        }
        else
        {
            checkBlue.isOn = false;
        }
        if (GameSettings.sellWhite)
        {
            checkWhite.isOn = true;
        }
        else
        {
            checkWhite.isOn = false;
        }
        if (GameSettings.sellYellow)
        {
            checkYellow.isOn = true;
        }
        else
        {
            checkYellow.isOn = false;
        }

        if (GameSettings.sellBook)
        {
            checkBook.isOn = true;
        }
        else
        {
            checkBook.isOn = false;
        }
    }

    public void SaveSettings()
    {
        // hasItem becomes true if any toggle is on, and it alone decides GameSettings.autoSellOut.
        bool hasItem = false;
        if (checkBlue.isOn)
        {
            GameSettings.sellBlue = true;
            hasItem = true;
        }
        else
        {
            GameSettings.sellBlue = false;
        }
        if (checkWhite.isOn)
        {
            GameSettings.sellWhite = true;
            hasItem = true;
        }
        else
        {
            GameSettings.sellWhite = false;
        }
        if (checkYellow.isOn)
        {
            GameSettings.sellYellow = true;
            hasItem = true;
        }
        else
        {
            GameSettings.sellYellow = false;
        }
        if (checkBook.isOn)
        {
            GameSettings.sellBook = true;
            hasItem = true;
        }
        else
        {
            GameSettings.sellBook = false;
        }
        if (hasItem)
        {
            GameSettings.autoSellOut = true;
        }
        else
        {
            GameSettings.autoSellOut = false;
        }

        // The XML file is written before the sell request is sent, so the choice is stored locally
        // even if the request does nothing.
        GameSettings.SaveXMLSettings();
        if (GameSettings.autoSellOut)
        {
            // Shape codes are appended in a fixed order: white 0, blue 1, yellow 2, book -4. For
            // example, white and book on gives "0,-4," and then "0,-4" after the trailing comma is
            // trimmed.
            string shapes = string.Empty;
            if (GameSettings.sellWhite)
            {
                shapes += "0,";
            }

            if (GameSettings.sellBlue)
            {
                shapes += "1,";
            }

            if (GameSettings.sellYellow)
            {
                shapes += "2,";
            }

            if (GameSettings.sellBook)
            {
                shapes += "-4,";
            }
            shapes = shapes.TrimEnd(',');
            if (shapes.Length == 0)
            {
                shapes = "-1";
            }
            AutoSellItem(shapes);
        }
        else
        {
            // With no toggle on, an empty string is sent to AutoSellItem.
            AutoSellItem(string.Empty);
        }
        // The success text is shown as soon as the request is sent; no server reply is awaited.
        lblSettingsMessage.text = "设置保存成功！";
    }

    #endregion

    #region 离线挂机

    /// <summary>
    /// Asks the server for the current character's offline auto-fight result; the reply comes back
    /// through OnGetAutoFightResultEventCallback.
    /// </summary>
    public void GetAutoFightResult()
    {
        Debug.Log("获取离线经验");
        Game.SendMessage(Operations.GetAutoFightResult(GameSettings.sCharName));
    }

    private void OnGetAutoFightResultEventCallback(EventBase eb)
    {
        // The payload is cast directly to string, so any other payload type throws
        // InvalidCastException; the label is replaced, not appended to.
        string msg = (string) eb.eventValue;
        if (lblBroadCastMessage != null)
        {
            lblBroadCastMessage.text = "【系统】：" + msg + "\n";
        }
    }

    #endregion

    #region 面板之间切换

    public void ShowHumdataUI()
    {
        // These flags make later item descriptions show the unequip button.
        isInhumData = true;
        isInPackage = false;
        isInshop = false;
        isInstore = false;
        isInSell = false;
        if (panelHumData != null)
        {
            // The panel switch and the ShowDress request run only when panelHumData exists; the
            // flags above are set either way.
            panelHumData.SetActive(true);
            panelItemDesc.SetActive(false);
            panelFight.SetActive(false);
            packageUI.SetActive(false);
            storeUI.SetActive(false);
            shopUI.SetActive(false);
            panelScenes.SetActive(false);
            panelSkill.SetActive(false);
            panelTopLevel.SetActive(false);
            panelCity.SetActive(false);
            panelMineral.SetActive(false);
            ShowDress();
            return;
        }
	}

    public void ShowFightUI()
    {
        if (panelFight != null)
        {
            panelHumData.SetActive(false);
            panelFight.SetActive(true);
            PackagePanel.SetActive(false);
            storeUI.SetActive(false);
            shopUI.SetActive(false);
            panelScenes.SetActive(false);
            panelSkill.SetActive(false);
            panelTopLevel.SetActive(false);
            panelMineral.SetActive(false);
            panelCity.SetActive(false);
            // Settings are reloaded from XML every time this panel opens, so toggle changes that
            // were not saved are thrown away.
            GameSettings.ReadXMLSettings();
            BindSettings();
        }
    }

    /// <summary>
    /// Leaves panelFight active and panelScenes inactive; EnterScenes is the call that shows
    /// panelScenes.
    /// </summary>
    public void ShowScenes()
    {
        if (panelScenes != null)
        {
            Debug.Log("ShowScenes");
            panelHumData.SetActive(false);
            panelFight.SetActive(true);
            PackagePanel.SetActive(false);
            storeUI.SetActive(false);
            shopUI.SetActive(false);
            panelScenes.SetActive(false);
            panelSkill.SetActive(false);
            panelTopLevel.SetActive(false);
            panelCity.SetActive(false);
            panelItemDesc.SetActive(false);
            // Goes over btnScene1 to btnScene13, marking only the first as selected and resetting
            // the others; names that are not found are skipped.
            for (int i = 1; i < 14; i++)
            {
                GameObject scene = GameObject.Find("btnScene" + i);
                if (scene != null)
                {
                    if (i == 1)
                    {
                        scene.GetComponent<Image>().sprite = selectTexture;
                    }
                    else
                    {
                        scene.GetComponent<Image>().sprite = noSelectTexture;
                    }
                }
            }

        }
    }

    public void HideScenes()
    {
        panelScenes.SetActive(false);
    }

    public void EnterScenes()
    {
        panelScenes.SetActive(true);
    }
    #endregion

    #region 显示角色穿的装备
    private void ShowDress()
    {
        // Sends the character's index and name; nothing is sent when humData is still null.
        if (GameSettings.humData != null)
        {
            HumDataIndex humDataIndex = new HumDataIndex();
            humDataIndex.nIdx = GameSettings.humData.nIdx;
            humDataIndex.sChrName = GameSettings.sCharName;
            Game.SendMessage(Operations.GetUserDressInfo(humDataIndex));
        }
    }
    #endregion


    #region 角色背包

    public void ShowPackage(bool showUI)
    {

        // The package request is sent even when showUI is false, so the data refreshes while the
        // window stays hidden.
        if (GameSettings.humData != null)
        {

            HumDataIndex humDataIndex = new HumDataIndex();
            humDataIndex.nIdx = GameSettings.humData.nIdx;
            Game.SendMessage(Operations.GetUserPackageInfo(humDataIndex));
        }
        // packageUI follows showUI, while PackagePanel below is always switched on.
        packageUI.SetActive(showUI);
        isInhumData = false;
        isInPackage = showUI;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        //关闭其他界面
        panelHumData.SetActive(false);
        panelFight.SetActive(false);
        PackagePanel.SetActive(true);
        storeUI.SetActive(false);
        shopUI.SetActive(false);
        panelScenes.SetActive(false);
        panelSkill.SetActive(false);
        panelTopLevel.SetActive(false);
        panelCity.SetActive(false);
        panelItemDesc.SetActive(false);
        panelMineral.SetActive(false);
        // isInPackage ends up true whatever showUI was, so descriptions opened afterwards get the
        // package buttons; isShowOtherDress is cleared so this player's own items are assumed.
        isInPackage = true;
        isShowOtherDress = false;
    }


    #endregion

    #region 角色仓库逻辑处理
    /// <summary>
    /// 显示角色仓库
    /// </summary>
    public void ShowStore()
    {
        // Sets the flags so the item description panel shows the take-out button, then requests
        // the store contents; humData is read without a null check here, unlike ShowPackage.
        isInPackage = false;
        //关闭其他界面
        panelHumData.SetActive(false);
        panelFight.SetActive(false);
        PackagePanel.SetActive(false);
        storeUI.SetActive(true);
        shopUI.SetActive(false);
        panelScenes.SetActive(false);
        panelSkill.SetActive(false);
        panelTopLevel.SetActive(false);
        panelCity.SetActive(false);
        panelItemDesc.SetActive(false);
        isInstore = true;
        isInshop = false;
        isInSell = false;
        // Only nIdx from the index object is passed on to GetUserStoreInfo.
        HumDataIndex humDataIndex = new HumDataIndex();
        humDataIndex.nIdx = GameSettings.humData.nIdx;
        Game.SendMessage(Operations.GetUserStoreInfo(humDataIndex.nIdx));
    }
    #endregion

    #region 回调

    private void OnGetPackageItemsEventCallback(EventBase eb)
    {
        // Clears isDressIng before redrawing the package grid and refreshing stats.
        isDressIng = false;
        ShowPackageItems();
        FreshHumData();
    }

    private void OnGetPackageAndDressItemsEventCallback(EventBase eb)
    {
        // Only the first entry's HumIdx is checked: a list belonging to another character is
        // dropped without any change. An empty list clears both collections and redraws empty
        // grids, but skips FreshHumData.
        List<HumItems> list = (List<HumItems>)eb.eventValue;
        if (list.Count > 0)
        {
            if (list[0].HumIdx != GameSettings.humDataIdx)
            {
                return;
            }
        }
        else
        {
            GameSettings.humPackageList = new List<HumItems>();
            GameSettings.humDressList = new List<HumItems>();
            ShowPackageItems();
            ShowDressItems(false);
            return;
        }
        // Fresh lists are assigned rather than cleared, so code that still holds the old lists
        // keeps the old contents.
        GameSettings.humPackageList = new List<HumItems>();
        GameSettings.humDressList = new List<HumItems>();

        // StoreWhere 0 means the bag and any positive value is a worn slot; entries with Count of
        // zero or less, or with a negative StoreWhere, are dropped.
        foreach (HumItems humItems in list)
        {
            if (humItems.StoreWhere == 0 && humItems.Count > 0)
            {
                GameSettings.humPackageList.Add(humItems);
            }
            else if (humItems.StoreWhere > 0 && humItems.Count > 0)
            {
                GameSettings.humDressList.Add(humItems);
            }
        }

        ShowPackageItems();
        ShowDressItems(false);
        FreshHumData();
    }

    /// <summary>
    /// 显示穿在身上的物品
    /// </summary>
    private void ShowDressItems(bool isOther)
    {
        // Slot 14's image is hidden first, and the loop below resets all 14 mask and grid sprites
        // to the empty textures. This way a slot emptied since the last call does not keep its old
        // icon before BindDress fills the slots that are worn.
        if (isOther)
        {
            GameObject imgChiBang = GameObject.Find("imgOtherItem14");
            if (imgChiBang != null)
            {
                imgChiBang.GetComponent<Image>().enabled = false;
            }
        }
        else
        {
            GameObject imgChiBang = GameObject.Find("imgItem14");
            if (imgChiBang != null)
            {
                imgChiBang.GetComponent<Image>().enabled = false;
            }
        }

        for (int i = 1; i <= 14; i++)
        {
            GameObject dressMask = null;
            if (isOther)
            {
                dressMask = GameObject.Find("OtherDressMask" + i);
            }
            else
            {
                dressMask = GameObject.Find("DressMask" + i);
            }
            if (dressMask != null)
            {
                dressMask.GetComponentInChildren<Image>().sprite = dressGridTexture;
            }

            GameObject dressGrid = null;
            if (isOther)
            {
                dressGrid = GameObject.Find("OtherDress" + i);
            }
            else
            {
                dressGrid = GameObject.Find("Dress" + i);
            }
            if (dressGrid != null)
            {
                dressGrid.GetComponentInChildren<Image>().sprite = whiteDressTexture;
            }
        }

        // The lists are read from GameSettings; a null list simply leaves every slot empty.
        List<HumItems> items = new List<HumItems>();
        if (isOther)
        {
            items = GameSettings.otherHumDressList;
        }
        else
        {
            items = GameSettings.humDressList;
        }
        if (items != null)
        {
            foreach (HumItems humItems in items)
            {
                // StoreWhere doubles as the slot number passed to BindDress.
                BindDress(humItems.StoreWhere, humItems.Items.Source, humItems, isOther);
            }
        }
    }

    /// <summary>
    /// 显示仓库的物品
    /// </summary>
    private void ShowStoreItems()
    {
        // Above VIP 6 the store grows by 8 cells per extra level from a base of 40, e.g. VIP 8
        // gives 40 + 2 * 8 = 56. At VIP 6 or lower, GridNumCount keeps its current value.
        if (GetVipLevel(GameSettings.humData.nBindGold) > 6)
        {
            GridNumCount = 40 + (GetVipLevel(GameSettings.humData.nBindGold) - 6) * 8;
        }

        // The -1 argument is passed unchanged to BindGridItem together with the store list.
        BindGridItem(GameSettings.humStoreList, -1);
    }

    private void OnGetDressItemsEventCallback(EventBase eb)
    {
        ShowDressItems(false);
        // Refreshes stats as well, since worn items change them.
        FreshHumData();
    }

    private void OnGetStoreItemsEventCallback(EventBase eb)
    {
        ShowStoreItems();
    }

    #endregion

    #region 关闭仓库

    /// <summary>
    /// 关闭仓库
    /// </summary>
    public void HideStore()
    {
        // Clearing isInstore keeps later item descriptions from showing store buttons.
        isInstore = false;
        storeUI.SetActive(false);
    }
    /// <summary>
    /// 关闭背包
    /// </summary>
    public void HidePackage()
    {
        Debug.Log("close");
        // Hides only the package window; the isInPackage flag is left as it is.
        packageUI.SetActive(false);
    }
    #endregion

    #region 物品相关逻辑

    /// <summary>
    /// 使用物品处理逻辑
    /// </summary>
    /// <param name="humItems"></param>
    private void UseItemLogic(HumItems humItems)
    {
        // Throttle: a second use within 1000 ms is ignored without any message, and the timestamp
        // moves only when a call is accepted.
        if ((DateTime.Now - lastUseItemTime).TotalMilliseconds<1000)
        {
            return;
        }
        lastUseItemTime = DateTime.Now;
        // Modes 0, 7, 31, 2, 113 and 3 are sent as a use request with no local checks. Mode 4 is a
        // skill book, the listed equipment modes are sent as a dress request, and any other mode
        // does nothing.
        switch (humItems.Items.StdMode)
        {
            case 0:
            case 7:
            case 31:
                Game.SendMessage(Operations.UseItem(humItems));
                break;
            case 2:
                Game.SendMessage(Operations.UseItem(humItems));
                break;
            case 113:
                Game.SendMessage(Operations.UseItem(humItems));
                break;
            case 3:
                Game.SendMessage(Operations.UseItem(humItems));
                break; //元宝
            case 4:
                if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                {
                    // A book can be learned only when its Shape equals the character's job number.
                    if (humItems.Items.Shape == GameSettings.humData.btJob)
                    {
                        Game.SendMessage(Operations.UseItem(humItems));
                    }
                    else
                    {
                        lblItemAlertMessage.text = "你不能学该职业书籍！";
                    }
                }
                else
                {
                    lblItemAlertMessage.text = "你等级不够，无法学习该技能！";
                }
                break;
            case 5:
            case 6:
            case 10:
            case 11:
            case 15:
            case 16:
            case 17:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 26:
            case 30:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
                // Modes 10 and 11 depend on sex: 10 needs btSex true and 11 needs it false. A sex
                // mismatch or too low a level is ignored without a message, unlike the other
                // equipment modes.
                if (humItems.Items.StdMode == 10 || humItems.Items.StdMode == 11)
                {
                    if ( (humItems.Items.StdMode == 10 && GameSettings.humData.btSex) || (humItems.Items.StdMode == 11 && !GameSettings.humData.btSex)  )
                    {
                        if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                        {
                            Game.SendMessage(Operations.DressItem(humItems));
                        }
                    }
                }
                else
                {
                    if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                    {
                        Game.SendMessage(Operations.DressItem(humItems));
                    }
                    else
                    {
                        lblItemAlertMessage.text = "你等级不够，穿不起这件装备！";
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 购买物品，并处理逻辑
    /// </summary>
    /// <param name="humItems"></param>
    private void BuyItem(HumItems humItems)
    {
        // The item is stamped with the current character's index before sending. The balance is
        // then reduced locally without waiting for the server: StdMode 3 is paid in diamonds using
        // Stock as the price, and everything else is paid in gold using Price.
        humItems.HumIdx = GameSettings.humDataIdx;
        Game.SendMessage(Operations.BuyItemInShop(humItems));
        if (humItems.Items.StdMode != 3)
        {
            GameSettings.humData.nGold -= humItems.Items.Price;
        }
        else
        {
            GameSettings.humData.nGameDiamond -= humItems.Items.Stock;
        }
        // This writes gold and diamonds into lblGoldNum together; ShowHumDataInfo later sets the
        // same label back to the gold number alone.
        lblGoldNum.text = "金币：" + GameSettings.humData.nGold + " 元宝：" + GameSettings.humData.nGameDiamond;
    }
    #endregion

    #region 物品描述面板按钮事件
    /// <summary>
    /// 取出仓库物品，点中物品描述面板取出单件物品事件
    /// </summary>
    public void OnClickPutItemOutStore()
    {
        // Re-opening the store re-requests its contents so the grid reflects the removal.
        panelItemDesc.SetActive(false);
        Game.SendMessage(Operations.PutItemOutStore(temHumItems));
        ShowStore();
    }
    /// <summary>
    /// 存物品进去仓库，点中物品描述面板取出单件物品事件
    /// </summary>
    public void OnClickPutItemInStore()
    {
        // ShowPackage(true) requests the package again and restores the package flags after the
        // store action.
        panelItemDesc.SetActive(false);
        Game.SendMessage(Operations.PutItemInStore(temHumItems));
        ShowPackage(true);
    }
    /// <summary>
    /// 卸下身上物品，点中物品描述面板取出单件物品事件
    /// </summary>
    public void OnClickDressOutItem()
    {
        panelItemDesc.SetActive(false);
        // No refresh is started here; the redraw depends on the server's reply reaching a dress or
        // package callback.
        Game.SendMessage(Operations.DressOutItem(temHumItems));
    }
    /// <summary>
    /// 点中物品描述面板卖出物品事件
    /// </summary>
    public void OnClickSellItem()
    {
        panelItemDesc.SetActive(false);
        // Mode 1 is passed to ShowConfirmFrm together with the item; the sale itself happens only
        // after the player confirms.
        ShowConfirmFrm(temHumItems, "你确定要卖出这个物品吗？", 1);
    }
    /// <summary>
    /// 点中物品描述面板购买物品事件
    /// </summary>
    public void OnClickBuyItem()
    {
        panelItemDesc.SetActive(false);
        // The two checks cover StdMode 3 and every other mode separately, so a click buys at most
        // once. When funds are short nothing happens and no message is shown.
        if (temHumItems.Items.StdMode != 3 && temHumItems.Items.Price <= GameSettings.humData.nGold)
        {
            BuyItem(temHumItems);
            lblBroadCastMessage.text = "【系统】:" + "【" + temHumItems.Items.Name + "】" + "购买成功！";
        }
        if (temHumItems.Items.StdMode == 3 && temHumItems.Items.Stock <= GameSettings.humData.nGameDiamond)
        {
            BuyItem(temHumItems);
            lblBroadCastMessage.text = "【系统】:" + "【" + temHumItems.Items.Name + "】" + "购买成功！";
        }
    }
    /// <summary>
    /// 点中物品描述面板使用物品事件
    /// </summary>
    public void OnClickUseItem()
    {
        panelItemDesc.SetActive(false);
        UseItemLogic(temHumItems);
    }

    /// <summary>
    /// 打开幸运属性装备界面
    /// </summary>
    public void OnClickChangeLuckItem()
    {
        // Opens the luck-change panel; temHumItems, the item being inspected, is left unchanged.
        ShowChangeLuckPanel();
    }

    /// <summary>
    /// 打开合成装备界面
    /// </summary>
    public void OnClickPowerEquipItem()
    {
        ShowPowerEquipPanel();
    }
    #endregion

    /// <summary>
    /// Looks the six buttons up by name on each call, so they must be active in the scene. Buttons
    /// are hidden by setting their x scale to 0 rather than deactivating them, which keeps them
    /// findable by GameObject.Find next time. The flags are checked in priority order (viewing
    /// another player, store, shop, package, character panel, sale), and the first true flag wins.
    /// </summary>
    private void CheckItemDescButtonState()
    {
        Button btnDress = GameObject.Find("btnDressOnItem").GetComponent<Button>();
        RectTransform rectDress = btnDress.GetComponent<RectTransform>();
        // All listeners are removed before new ones are added, so opening the panel repeatedly
        // does not stack handlers; in the other-player and sale cases the button is left with no
        // handler.
        btnDress.onClick.RemoveAllListeners();

        Button btnPutItemInStore = GameObject.Find ("btnPutItemInstore").GetComponent<Button>();
        btnPutItemInStore.onClick.RemoveAllListeners();
        btnPutItemInStore.onClick.AddListener(() =>
        {
            OnClickPutItemInStore();
        });
        RectTransform rectPutItemInStore = btnPutItemInStore.GetComponent<RectTransform>();

        Button btnSellItem = GameObject.Find("btnSellOutItem").GetComponent<Button>();
        RectTransform rectSellItem = btnSellItem.GetComponent<RectTransform>();
        btnSellItem.onClick.RemoveAllListeners();
        btnSellItem.onClick.AddListener(() =>
        {
            OnClickSellItem();
        });

        Button btnSale = GameObject.Find ("btnShowPutItemInSale").GetComponent<Button>();
        RectTransform rectbtnSale = btnSale.GetComponent<RectTransform>();
        btnSale.onClick.RemoveAllListeners();
        btnSale.onClick.AddListener (() => {
            ShowpanelPutItemInSale();
        });
        // The label is reset to "拍卖" on every call because the sale branch may have changed it to
        // "拍下".
        btnSale.GetComponentInChildren<Text>().text = "拍卖";
        Button btnChangeLuckItem = GameObject.Find("btnChangeLuckItem").GetComponent<Button>();
        RectTransform rectChangeLuckItem = btnChangeLuckItem.GetComponent<RectTransform>();
        btnChangeLuckItem.onClick.RemoveAllListeners();
        btnChangeLuckItem.onClick.AddListener(() =>
        {
            OnClickChangeLuckItem();
        });
        Button btnPowerEquipItem = GameObject.Find("btnPowerEquipItem").GetComponent<Button>();
        RectTransform btnPowerEquipItemRect = btnPowerEquipItem.GetComponent<RectTransform>();
        btnPowerEquipItem.onClick.RemoveAllListeners();
        btnPowerEquipItem.onClick.AddListener(() =>
        {
            OnClickPowerEquipItem();
        });
        if (isShowOtherDress)
        {
            Debug.Log("isShowOtherDress");
            rectPutItemInStore.transform.localScale = new Vector3(0, 1, 1);
            rectSellItem.transform.localScale = new Vector3(0, 1, 1);
            rectDress.transform.localScale = new Vector3(0, 1, 1);
            rectbtnSale.transform.localScale = new Vector3(0, 1, 1);
            rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
            btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
        }
        else
        {
            rectPutItemInStore.transform.localScale = new Vector3(1, 1, 1);
            rectSellItem.transform.localScale = new Vector3(1, 1, 1);
            rectDress.transform.localScale = new Vector3(1, 1, 1);
            rectbtnSale.transform.localScale = new Vector3(1, 1, 1);
            rectChangeLuckItem.transform.localScale = new Vector3(1, 1, 1);
            btnPowerEquipItemRect.transform.localScale = new Vector3(1, 1, 1);
            if (isInstore)
            {
                // In the store the main button becomes "取出", and the bag-only buttons are hidden.
                btnDress.GetComponentInChildren<Text>().text = "取出";
                rectPutItemInStore.transform.localScale = new Vector3(0, 1, 1);
                rectSellItem.transform.localScale = new Vector3(0, 1, 1);
                rectbtnSale.transform.localScale = new Vector3(0, 1, 1);
                btnDress.onClick.AddListener(() =>
                {
                    OnClickPutItemOutStore();
                });
                rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
                btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
            }
            else if (isInshop)
            {
                rectPutItemInStore.transform.localScale = new Vector3(0, 1, 1);
                rectSellItem.transform.localScale = new Vector3(0, 1, 1);
                rectbtnSale.transform.localScale = new Vector3(0, 1, 1);
                btnDress.GetComponentInChildren<Text>().text = "购买";
                btnDress.onClick.AddListener(() =>
                {
                    OnClickBuyItem();
                });
                rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
                btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
            }
            else if (isInPackage)
            {
                rectPutItemInStore.transform.localScale = new Vector3(1, 1, 1);
                rectSellItem.transform.localScale = new Vector3(1, 1, 1);
                rectbtnSale.transform.localScale = new Vector3(1, 1, 1);
                btnDress.GetComponentInChildren<Text>().text = "使用";
                btnDress.onClick.AddListener(() =>
                {
                    OnClickUseItem();
                });
                // The luck button appears only for StdMode 5 or 6. In the next test && binds
                // tighter than ||, so power-up is offered for modes 19 to 24, 26 and 30.
                if (temHumItems.Items.StdMode == 5 || temHumItems.Items.StdMode == 6)
                {
                    rectChangeLuckItem.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
                }
                if (temHumItems.Items.StdMode >= 19 && temHumItems.Items.StdMode <= 24 ||
                    temHumItems.Items.StdMode == 26 || temHumItems.Items.StdMode == 30)
                {
                    btnPowerEquipItemRect.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
                }
            }
            else if (isInhumData)
            {
                Debug.Log("isInhumData");
                rectPutItemInStore.transform.localScale = new Vector3(0, 1, 1);
                rectSellItem.transform.localScale = new Vector3(0, 1, 1);
                rectbtnSale.transform.localScale = new Vector3(0, 1, 1);
                btnDress.GetComponentInChildren<Text>().text = "卸下";
                btnDress.onClick.AddListener(() =>
                {
                    OnClickDressOutItem();
                });
                rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
                btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
            }
            else if (isInSale)
            {
                rectDress.transform.localScale = new Vector3(0, 1, 1);
                rectPutItemInStore.transform.localScale = new Vector3(0, 1, 1);
                rectSellItem.transform.localScale = new Vector3(0, 1, 1);
                rectbtnSale.transform.localScale = new Vector3(1, 1, 1);
                rectChangeLuckItem.transform.localScale = new Vector3(0, 1, 1);
                btnPowerEquipItemRect.transform.localScale = new Vector3(0, 1, 1);
                // Other players' listings get a "拍下" button wired to BuySaleItem, while the
                // player's own listings hide the sale button completely.
                if (temSale.Saler != GameSettings.humData.sChrName)
                {
                    rectbtnSale.GetComponentInChildren<Text>().text = "拍下";
                    btnSale.onClick.RemoveAllListeners();
                    btnSale.onClick.AddListener(() => {
                        BuySaleItem();
                    });
                }
                else 
                {
                    rectbtnSale.transform.localScale = new Vector3(0, 1, 1);
                }
            }
            
        }
    }
}
