/*
 * Builds the item, equipment and shop screens of the main game controller. Grids of item slots are
 * filled from lists in GameSettings, and each slot is coloured by how many bonus stat points its
 * item carries. Clicking a slot shows a description panel whose text comes from GetItemTips.
 * Clicks go through ItemClickCtrl components whose sender is either the HumItems or the worn-slot
 * index. The shared fields temHumItems and operationType carry the selected item and the pending
 * confirm action between calls. Shop contents and fight monsters arrive later: a request is sent,
 * and an event callback rebinds the grid or continues the fight.
 */
using Components.Entities;
using Components.Enumerations;
using SimpleFramework.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleFramework;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// Fills the description panel for temHumItems, which the caller must set first; activating the
    /// panel is also left to the caller. The alert label is cleared first so a warning from a
    /// previously shown item never lingers. A level or sex mismatch then writes a new warning.
    /// </summary>
    private void ShowItemDesc()
    {
        lblItemAlertMessage.text = string.Empty;
        CheckItemDescButtonState();

        Image imgItem = GameObject.Find("ImageItemIcon").GetComponent<Image>();
        Sprite spItem = null;
        // Icons with Source 585 or above are loaded from a sheet named after the item itself. For
        // example, Source 600 uses sprite and sheet "Items600", while Source 12 uses sprite "12"
        // in the shared "Items" sheet. ShowConfirmFrm, BindDress and BindGridItem repeat this
        // split.
        if (temHumItems.Items.Source >= 585)
        {
            spItem = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
        }
        else
        {
            spItem = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
        }
        imgItem.sprite = spItem;
        RectTransform rt = GameObject.Find("ImageItemIcon").GetComponent<RectTransform>();
        // The icon rect is set to twice the texture's pixel size, so a 32x32 texture is shown at
        // 64x64.
        rt.sizeDelta = new Vector2((spItem.texture.width * 2), (spItem.texture.height * 2));

        // In the package, shop, store or sale views isDress is passed as false, so FormatItemsTips
        // appends the currently worn item of the same kind for comparison. Elsewhere only the
        // item's own tips are shown.
        if (isInPackage || isInshop || isInstore || isInSale)
        {
            FormatItemsTips(temHumItems, GameObject.Find("lblItemName").GetComponent<Text>(), false);
        }
        else
        {
            FormatItemsTips(temHumItems, GameObject.Find("lblItemName").GetComponent<Text>(), true);
        }
        //加限制
        if (GameSettings.humData.ablility.Level < temHumItems.Items.NeedLevel)
        {
            lblItemAlertMessage.text = "你等级不够，穿不起这件装备！";
            return;
        }
        else
        {
            int stdMode = temHumItems.Items.StdMode;
            // StdMode 10 and 11 are the two codes GetItemType names as clothing. Code 10 conflicts
            // when btSex is false and code 11 when btSex is true; only then is the sex warning
            // written.
            if (stdMode == 10 || stdMode == 11)
            {
                // "&&" binds tighter than "||", so this reads as (10 and btSex false) or (11 and
                // btSex true).
                if (stdMode == 10 && GameSettings.humData.btSex == false || stdMode == 11 && GameSettings.humData.btSex == true)
                {
                    lblItemAlertMessage.text = "性别不适合！";
                    return;
                }
            }
        }
    }

    public void HideItemDesc()
    {
        panelItemDesc.SetActive(false);
    }

    /// <summary>
    /// Resets one grid slot. Children named "Text" lose their text, children named "ImageItem" get
    /// defaultItemTexture, and the slot's first Image gets whiteTexture.
    /// </summary>
    private void ClearGrid(GameObject gridItem)
    {
        foreach (Transform item in gridItem.transform)
        {
            if (item.gameObject.name == "Text")
            {
                item.gameObject.GetComponent<Text>().text = string.Empty;
            }

            if (item.gameObject.name == "ImageItem")
            {
                item.gameObject.GetComponentInChildren<Image>().sprite = defaultItemTexture;
            }
        }

        if (gridItem != null)
        {
            // GetComponentInChildren checks the object itself before its children, so this sets
            // the slot's own Image when it has one.
            gridItem.GetComponentInChildren<Image>().sprite = whiteTexture;
        }
    }
    /// <summary>
    /// Takes the slot number as a string and parses it with int.Parse, so non-numeric text throws
    /// FormatException. It finds the first worn item whose StoreWhere equals that number and opens
    /// its description with isInhumData set. If no item matches, nothing changes.
    /// </summary>
    public void DressDownItem(string DressIndex)
    {
        if (GameSettings.humData != null)
        {
            // The new list is replaced in both branches below, so only the reference assigned
            // there is used.
            List<HumItems> humDressList = new List<HumItems>();
            // isShowOtherDress switches the lookup to the other character's worn list instead of
            // the player's own.
            if (isShowOtherDress)
            {
                humDressList = GameSettings.otherHumDressList;
            }
            else
            {
                humDressList = GameSettings.humDressList;
            }

            foreach (var item in humDressList)
            {
                if (item.StoreWhere == int.Parse(DressIndex))
                {
                    panelItemDesc.SetActive(true);
                    isInhumData = true;
                    temHumItems = item;
                    ShowItemDesc();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 创建背包物品栏
    /// </summary>
    private void CreateItemGridList()
    {
        // The nested loops instantiate 7 x 7 = 49 copies of Grid at the prefab's own position and
        // rotation.
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                GameObject grid =
                    Instantiate(Grid, Grid.transform.position, Grid.transform.rotation)
                    as GameObject;
            }
        }
    }
    /// <summary>
    /// 格式化物品提示信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="tips"></param>
    /// <param name="isDress"></param>
    private void FormatItemsTips(HumItems item, Text tips, bool isDress)
    {
        tips.text = string.Empty;
        tips.text = GetItemTips(item);
        if (!isDress)
        {
            int itemType = item.Items.StdMode;
            if (itemType == 5 || itemType == 6 || itemType == 10 || itemType == 11 || itemType == 15 || itemType == 16
                 || itemType == 17 || itemType == 19 || itemType == 20 || itemType == 21 || itemType == 22 || itemType == 23
                 || itemType == 24 || itemType == 26 || itemType == 30 || itemType == 50 || itemType == 51 || itemType == 52
                 || itemType == 53)
            {
                tips.text += GetSameTypeItem(itemType);
            }
        }
    }

    /// <summary>
    /// 获取相同类型装备
    /// </summary>
    /// <param name="stdMode"></param>
    /// <returns></returns>
    private string GetSameTypeItem(int stdMode)
    {
        string result = "\n----当前装备-----\n\n无装备";
        int dressIndex = GetItemDressIndex(stdMode);

        if (GameSettings.humDressList == null)
        {
            return result;
        }
        foreach (var item in GameSettings.humDressList)
        {
            if (item.StoreWhere == dressIndex)
            {
                result = "\n----当前装备-----\n\n" + GetItemTips(item);
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 获取物品提示信息
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string GetItemTips(HumItems item)
    {
        if (item == null)
        {
            return string.Empty;
        }

        //物品名称
        string tips = item.Items.Name + "\n";

        //物品类型
        tips += "<color=white>物品类型：" + GetItemType(item.Items.StdMode) + "</color>\n";

        //物品等级
        if (GameSettings.humData.ablility.Level < item.Items.NeedLevel)
        {
            tips += "<color=red>需要等级：" + item.Items.NeedLevel + "</color>\n";
        }
        else
        {
            tips += "<color=white>需要等级：" + item.Items.NeedLevel + "</color>\n";
        }

        //职业
        if (item.Items.StdMode == 4)
        {
            if (item.Items.Shape == (int)JobTypeEnums.Warrior)
            {
                tips += "<color=red>职业：战士</color>\n";
            }
            else if (item.Items.Shape == (int)JobTypeEnums.Wizard)
            {
                tips += "<color=red>职业：法师</color>\n";
            }
            else if (item.Items.Shape == (int)JobTypeEnums.Taos)
            {
                tips += "<color=red>职业：道士</color>\n";
            }
            else
            {
                tips += "<color=red>职业：不限</color>\n";
            }
        }

        //药品 增加属性类型
        if (item.Items.StdMode == 0 || item.Items.StdMode == 7 || item.Items.StdMode == 25 || item.Items.StdMode == 31)
        {
            if (item.Items.AC > 0)
            {
                tips += "<color=green>增加血量" + item.Items.AC + "</color>\n";
            }
            if (item.Items.Mac > 0)
            {
                tips += "<color=green>增加魔法值" + item.Items.Mac + "</color>\n";
            }
        }
        else if (item.Items.StdMode == 3) //特效物品
        {
            //增加均为临时增加
            if (item.Items.DC > 0)
            {
                tips += "<color=green>增加攻击力" + item.Items.DC + "，持续2小时</color>\n";
            }
            if (item.Items.MC > 0)
            {
                tips += "<color=green>增加魔力" + item.Items.MC + "，持续2小时</color>\n";
            }
            if (item.Items.SC > 0)
            {
                tips += "<color=green>增加精神力" + item.Items.SC + "，持续2小时</color>\n";
            }
            if (item.Items.AC > 0)
            {
                tips += "<color=green>增加体力" + item.Items.AC + "，持续2小时</color>\n";
            }
            if (item.Items.Mac > 0)
            {
                tips += "<color=green>增加魔法值" + item.Items.Mac + "，持续2小时</color>\n";
            }
            if (item.Items.ItemID == 386)
            {
                tips += "<color=green>经验双倍，持续2小时</color>\n";
            }
            if (item.Items.ItemID == 398)
            {
                tips += "<color=green>使武器获得祝福</color>\n";
            }
        }
        //其他的物品
        else
        {
            // Each stat pair shows the template range with the instance bonus added to the upper
            // bound. For example, Items.DC 2, Items.DC2 5 and item.DC 3 gives "2-8 (+3)". Without
            // a bonus, the range is printed only when a bound is positive, so 0-0 prints nothing.
            if (item.Items.DC2 >= 0 || item.Items.DC >= 0)
            {
                // item.DC is the per-instance bonus, separate from the template value
                // item.Items.DC read in the range text.
                if (item.DC > 0)
                {
                    tips += "<color=green>攻击：" + item.Items.DC + "-" + (item.Items.DC2 + item.DC) + "  (+" + item.DC + ")</color>\n";
                }
                else if (item.Items.DC2 > 0 || item.Items.DC > 0)
                {
                    tips += "<color=green>攻击：" + item.Items.DC + "-" + item.Items.DC2 + "</color>\n";
                }
            }

            if (item.Items.AC2 >= 0 || item.Items.AC >= 0)
            {
                if (item.AC > 0)
                {
                    tips += "<color=green>防御：" + item.Items.AC + "-" + (item.Items.AC2 + item.AC) + "  (+" + item.AC + ")</color>\n";
                }
                else if (item.Items.AC2 > 0 || item.Items.AC > 0)
                {
                    tips += "<color=green>防御：" + item.Items.AC + "-" + item.Items.AC2 + "</color>\n";
                }
            }

            if (item.Items.MC2 >= 0 || item.Items.MC >= 0)
            {
                if (item.MC > 0)
                {
                    tips += "<color=green>魔攻：" + item.Items.MC + "-" + (item.Items.MC2 + item.MC) + "  (+" + item.MC + ")</color>\n";
                }
                else if (item.Items.MC2 > 0 || item.Items.MC > 0)
                {
                    tips += "<color=green>魔攻：" + item.Items.MC + "-" + item.Items.MC2 + "</color>\n";
                }
            }

            // Mac and Mac2 form the magic defence pair; the matching instance bonus field is named
            // MAC.
            if (item.Items.Mac2 >= 0 || item.Items.Mac >= 0)
            {
                if (item.MAC > 0)
                {
                    tips += "<color=green>魔防：" + item.Items.Mac + "-" + (item.Items.Mac2 + item.MAC) + "  (+" + item.MAC + ")</color>\n";
                }
                else if (item.Items.Mac2 > 0 || item.Items.Mac > 0)
                {
                    tips += "<color=green>魔防：" + item.Items.Mac + "-" + item.Items.Mac2 + "</color>\n";
                }
            }

            if (item.Items.SC2 >= 0 || item.Items.SC >= 0)
            {
                if (item.SC > 0)
                {
                    tips += "<color=green>道术：" + item.Items.SC + "-" + (item.Items.SC2 + item.SC) + "  (+" + item.SC + ")</color>\n";
                }
                else if (item.Items.SC2 > 0 || item.Items.SC > 0)
                {
                    tips += "<color=green>道术：" + item.Items.SC + "-" + item.Items.SC2 + "</color>\n";
                }
            }
        }

        // These per-instance extras are appended for every item kind, after the kind-specific
        // lines.
        if (item.Luck > 0)
        {
            tips += "<color=yellow>幸运：+" + item.Luck + "</color>\n";
        }
        if (item.HP > 0)
        {
            tips += "<color=yellow>体力：+" + item.HP + "</color>\n";
        }
        if (item.MP > 0)
        {
            tips += "<color=yellow>魔法值：+" + item.MP + "</color>\n";
        }

        // StdMode 3 shows its Stock value as the price in premium currency, with a note that it
        // cannot be sold back for it. Every other kind shows Price.
        if (item.Items.StdMode != 3)
        {
            tips += "<color=white>购买价格：" + item.Items.Price + "</color>\n";
        }
        else
        {
            tips += "<color=red>购买价格：" + item.Items.Stock + "元宝</color>（不能卖出为元宝）\n";
        }

        // MakeCount is shown only when positive, and Maker only when it is neither null nor empty.
        if (item.MakeCount > 0)
        {
            tips += "<color=yellow>锻造(强化)等级：" + item.MakeCount + "</color>\n";
        }
        if (!string.IsNullOrEmpty(item.Maker))
        {
            tips += "<color=yellow>锻造者：" + item.Maker + "</color>\n";
        }
        return tips;
    }

    public void ShowDressItemToolTips(string dressIndx)
    {
    }

    public void ShowItemToolTips(object humItemObj)
    {
        if (humItemObj != null)
        {
        }
    }

    public void ShowSaleItemToolTips(object saleObj)
    {
        if (saleObj != null)
        {
            Sale sale = saleObj as Sale;
            if (sale != null)
            {
            }
        }
    }

    public void ShowButtonTips(string tipstr)
    {
    }

    /// <summary>
    /// Only acts when btnPlaceHolderText is assigned. It clears the tip flag and text, then moves
    /// the holder to (-200, -200, 0).
    /// </summary>
    public void HideBtnToolTips()
    {
        if (btnPlaceHolderText != null)
        {
            isShowTip = false;
            btnPlaceHolderText.GetComponentInChildren<Text>().text = string.Empty;
            btnPlaceHolderText.transform.position = new Vector3(-200, -200, 0);
        }
    }

    /// <summary>
    /// Opens the confirm dialog for an item and stores operationType, which click_ItemClickEvent
    /// reads when the dialog is confirmed. operationType is updated even when humItemObj is null,
    /// though nothing else happens then. The sale-listing panel is closed first. humItemObj is cast
    /// with "as HumItems" and its fields are read for the icon, so it must be a HumItems.
    /// </summary>
    public void ShowConfirmFrm(object humItemObj, string message, int operationType)
    {
        this.operationType = operationType;
        if (humItemObj != null)
        {
            ClosepanelPutItemInSale();
            if (ConfirmFrm != null)
            {
                ConfirmFrm.SetActive(true);
                GameObject.Find("btnConfirm").SetActive(true);

                Text lblMsg = ConfirmFrm.GetComponentInChildren<Text>();
                lblMsg.text = message;
                HumItems item = humItemObj as HumItems;

                Image imgIcon = GameObject.Find("ImgConfirmItem").GetComponent<Image>();
                if (imgIcon != null)
                {
                    Sprite spItem = null;
                    if (item.Items.Source >= 585)
                    {
                        spItem = GetSpriteResources("Items" + item.Items.Source, "Items" + item.Items.Source);
                    }
                    else
                    {
                        spItem = GetSpriteResources(string.Empty + item.Items.Source, "Items");
                    }
                    imgIcon.sprite = spItem;
                    RectTransform rt = GameObject.Find("ImgConfirmItem").GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2((spItem.texture.width * 2), (spItem.texture.height * 2));
                }

                // The click component is added once per dialog and then reused; only its sender
                // and target are replaced on each opening.
                if (ConfirmFrm.GetComponent<ItemClickCtrl>() == null)
                {
                    ConfirmFrm.gameObject.AddComponent(itemClickCtrl);
                }
                ItemClickCtrl click = ConfirmFrm.GetComponent<ItemClickCtrl>();
                if (click != null)
                {
                    click.sender = item;
                    click.senderGameObject = ConfirmFrm;
                    // Removing the handler before adding it keeps a single subscription across
                    // repeated openings. Without it, one confirm would fire the action once per
                    // earlier opening.
                    click.ItemClickEvent -= new ItemClick(click_ItemClickEvent);
                    click.ItemClickEvent += new ItemClick(click_ItemClickEvent);
                }
            }
        }
    }

    /// <summary>
    /// Hides the dialog, then dispatches on operationType. Case 0 calls BuySaleItem; cases 1 to 4
    /// send the SoldItem, MakeItem, ChangeLuckItem or PowerEquipItem message with the sender item.
    /// Any other value also falls back to BuySaleItem.
    /// </summary>
    private void click_ItemClickEvent(object sender, GameObject senderGameObject)
    {
        senderGameObject.SetActive(false);

        switch (operationType)
        {
            case 0:
                {
                    BuySaleItem();
                    break;
                }
            case 1:
                {
                    Game.SendMessage(Operations.SoldItem(sender as HumItems));
                    break;
                }
            case 2:
                {
                    Game.SendMessage(Operations.MakeItem(sender as HumItems));
                    break;
                }
            case 3:
                {
                    Game.SendMessage(Operations.ChangeLuckItem(sender as HumItems));
                    break;
                }
            case 4:
                {
                    Game.SendMessage(Operations.PowerEquipItem(sender as HumItems));
                    break;
                }
            default:
                {
                    BuySaleItem();
                    break;
                }
        }
    }
    /// <summary>
    /// 隐藏确认框
    /// </summary>
    public void HideConfirmFrm()
    {
        if (ConfirmFrm != null)
        {
            ConfirmFrm.SetActive(false);
        }
    }
    /// <summary>
    /// Maps StdMode to a display name for the tips. Several codes share a name, for example 5, 6
    /// and 17 are all weapons. Unlisted codes give the "unknown" text.
    /// </summary>
    private string GetItemType(int stdMode)
    {
        switch (stdMode)
        {
            case 0:
                return "药品";
            case 3:
                return "特效物品";
            case 4:

                return "书籍";
            case 5:
                return "武器";
            case 6:
                return "武器";
            case 7:
                return "魔法石";
            case 10:
                return "衣服";
            case 11:
                return "衣服";
            case 15:
                return "头盔";
            case 16:
                return "头盔";
            case 17:
                return "武器";
            case 19:
                return "项链";
            case 20:
                return "项链";
            case 21:
                return "项链";
            case 22:
                return "戒指";
            case 23:
                return "戒指";
            case 24:
                return "手镯";
            case 25:
                return "符文";
            case 26:
                return "手镯";
            case 30:
                return "勋章";
            case 31:
                return "药品包";
            case 43:
                return "矿物";
            case 50:
                return "腰带";
            case 51:
                return "裤子";
            case 52:
                return "鞋子";
            case 53:
                return "盾牌";
            case 54:
                return "翅膀";
            case 55:
                return "碎片";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// Maps an equipment StdMode to the worn-slot number that HumItems.StoreWhere holds; for
    /// example, 22 and 23 both map to 6. Non-equipment codes return 0. BindDress uses the same
    /// numbers in object names such as "Dress6".
    /// </summary>
    private int GetItemDressIndex(int stdMode)
    {
        switch (stdMode)
        {
            case 5:
                return 8;
            case 6:
                return 8;
            case 10:
                return 4;
            case 11:
                return 4;
            case 15:
                return 1;
            case 16:
                return 1;
            case 17:
                return 8;
            case 19:
                return 2;
            case 20:
                return 2;
            case 21:
                return 2;
            case 22:
                return 6;
            case 23:
                return 6;
            case 24:
                return 3;
            case 26:
                return 5;
            case 30:
                return 10;
            case 50:
                return 11;
            case 51:
                return 12;
            case 52:
                return 9;
            case 53:
                return 13;
            case 54:
                return 14;
            default:
                return 0;
        }
    }

    public void HideItemToolTips(string GridIndex)
    {

    }

    /// <summary>
    /// Shows one worn item in slot dressIndex. The frame "Dress{n}" (or "OtherDress{n}" when
    /// isOther) gets a click handler and a quality-coloured background. The mask "DressMask{n}" (or
    /// "OtherDressMask{n}") shows the icon. Each object is skipped if not found. item is read
    /// without a check whenever the frame exists, so it must not be null.
    /// </summary>
    public void BindDress(int dressIndex, int itemSourceID, HumItems item, bool isOther)
    {
        GameObject gridItem;
        if (isOther)
        {
            gridItem = GameObject.Find("OtherDress" + dressIndex);
        }
        else
        {
            gridItem = GameObject.Find("Dress" + dressIndex);
        }

        if (gridItem != null)
        {
            if (gridItem.GetComponent<ItemClickCtrl>() == null)
            {
                gridItem.AddComponent(itemClickCtrl);
            }
            ItemClickCtrl click = gridItem.GetComponent<ItemClickCtrl>();
            if (click != null)
            {
                click.sender = dressIndex;
                click.senderGameObject = gridItem;
                // On phone clients, the other character's worn slots also open a description when
                // clicked. Otherwise only the player's own slots get the handler.
                if (AppConst.IsPhoneClient)//如果是手机端
                {
                    click.ItemClickEvent -= new ItemClick(DressItemClick_ItemClickEvent);
                    click.ItemClickEvent += new ItemClick(DressItemClick_ItemClickEvent);
                }
                else
                {
                    if (!isOther)
                    {
                        click.ItemClickEvent -= new ItemClick(DressItemClick_ItemClickEvent);
                        click.ItemClickEvent += new ItemClick(DressItemClick_ItemClickEvent);
                    }
                }
            }

            // itemMaskTexture is set first and then replaced by a quality colour. It stays only
            // when the bonus sum is negative, since every non-negative sum picks a colour below.
            gridItem.GetComponentInChildren<Image>().sprite = itemMaskTexture;
            // Quality counts summed bonus points. For example, AC 1 plus Luck 1 gives 2 and the
            // yellow frame, while 3 or more gives red. Two specific ItemIDs always get red.
            // BindGridItem uses the same rule with the grid textures.
            int sumAC = item.AC + item.DC + item.MAC + item.Luck + item.MC + item.MP + item.HP + item.SC;
            if (sumAC == 0)
            {
                gridItem.GetComponentInChildren<Image>().sprite = whiteDressTexture;
            }
            else if (sumAC == 1)
            {
                gridItem.GetComponentInChildren<Image>().sprite = blueDressTexture;
            }
            else if (sumAC == 2)
            {
                gridItem.GetComponentInChildren<Image>().sprite = yellowDressTexture;
            }
            else if (sumAC >= 3)
            {
                gridItem.GetComponentInChildren<Image>().sprite = redDressTexture;
            }
            if (item.Items.ItemID == 398 || item.Items.ItemID == 176)
            {
                gridItem.GetComponentInChildren<Image>().sprite = redDressTexture;
            }
        }

        GameObject gridMaskItem;
        if (isOther)
        {
            gridMaskItem = GameObject.Find("OtherDressMask" + dressIndex);
        }
        else
        {
            gridMaskItem = GameObject.Find("DressMask" + dressIndex);
        }
        Sprite spItem = null;
        if (itemSourceID >= 585)
        {
            spItem = GetSpriteResources("Items" + itemSourceID, "Items" + itemSourceID);
        }
        else
        {
            spItem = GetSpriteResources(string.Empty + itemSourceID, "Items");
        }
        if (gridMaskItem != null)
        {
            gridMaskItem.GetComponentInChildren<Image>().sprite = spItem;
            RectTransform rt = gridMaskItem.GetComponent<RectTransform>();
            // Only slot 8 resizes the mask rect to the texture's native pixel size; other slots
            // keep their layout size.
            if (dressIndex == 8)
            {
                rt.sizeDelta = new Vector2((spItem.texture.width) , (spItem.texture.height)  );
            }
            if (dressIndex == 4)
            {
            }
            if (dressIndex == 1)
            {
            }
            // Slot 14 also fills a separate image. Sprite "chibang" plus the source id, from the
            // "Items" sheet, goes on imgItem14 or imgOtherItem14, and that Image is enabled.
            if (dressIndex == 14)
            {
                GameObject imgChiBang = GameObject.Find("imgItem14");
                if (isOther)
                {
                    imgChiBang = GameObject.Find("imgOtherItem14");
                }
                else
                {
                    imgChiBang = GameObject.Find("imgItem14");
                }

                if (imgChiBang != null)
                {
                    spItem = GetSpriteResources("chibang" + itemSourceID, "Items");
                    imgChiBang.GetComponentInChildren<Image>().sprite = spItem;
                    imgChiBang.GetComponent<Image>().enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// Shows the player's package in 40 slots, so items past index 39 are not displayed.
    /// GridNumCount is shared state that BindGridItem reads.
    /// </summary>
    public void ShowPackageItems()
    {
        GridNumCount = 40;
        BindGridItem(GameSettings.humPackageList, 0);
    }

    /// <summary>
    /// Rebuilds the grid in one of three panels chosen by storeWhere: 0 is the package, -2 is the
    /// shop, and any other value is the store. Existing children are destroyed, then GridNumCount
    /// new slots are instantiated. Slots past the end of the list, or every slot when the list is
    /// null, keep the prefab's own look and get no click handler.
    /// </summary>
    private void BindGridItem(List<HumItems> humItemsList, int storeWhere)
    {
        GameObject panel;

        if (storeWhere == 0)
        {
            panel = GameObject.Find("PanelPackageItemList");
        }
        else if (storeWhere == -2)
        {
            panel = GameObject.Find("PanelShopItemList");
        }
        else
        {
            panel = GameObject.Find("PanelStoreItemList");
        }

        if (panel != null)
        {
            foreach (Transform item in panel.transform)
            {
                // Destroy is deferred to the end of the frame, so the old children still exist
                // during this call; the new slots are appended after them.
                Destroy(item.gameObject);
            }
            for (int i = 0; i < GridNumCount; i++)
            {
                GameObject gridItem = Instantiate(gridItemSources);
                gridItem.transform.parent = panel.transform;
                RectTransform rt = gridItem.GetComponent<RectTransform>();
                // Setting transform.parent keeps the world scale, so the local scale is reset to 1
                // to match the panel.
                rt.transform.localScale = new Vector3(1, 1, 1);
                Sprite spItem = whiteTexture;
                if (humItemsList != null)
                {
                    if (i >= humItemsList.Count)
                    {
                        continue;
                    }

                    HumItems item = humItemsList[i];
                    int sumAC = item.AC + item.DC + item.MAC + item.Luck + item.MC + item.MP + item.HP + item.SC;
                    if (sumAC == 0)
                    {
                        spItem = whiteTexture;
                    }
                    else if (sumAC == 1)
                    {
                        spItem = blueTexture;
                    }
                    else if (sumAC == 2)
                    {
                        spItem = yellowTexture;
                    }
                    else if (sumAC >= 3)
                    {
                        spItem = redTexture;
                    }
                    if (item.Items.ItemID == 398 || item.Items.ItemID == 176)
                    {
                        spItem = redTexture;
                    }
                    gridItem.gameObject.GetComponent<Image>().sprite = spItem;

                    // Each new slot gets its own click component with the item as sender, so a
                    // click opens that item through gridItemClick_ItemClickEvent.
                    gridItem.gameObject.AddComponent(itemClickCtrl);
                    ItemClickCtrl click = gridItem.gameObject.GetComponent<ItemClickCtrl>();
                    if (click != null)
                    {
                        click.sender = item;
                        click.senderGameObject = gridItem.gameObject;
                        click.ItemClickEvent += new ItemClick(gridItemClick_ItemClickEvent);
                    }

                    foreach (Transform childItem in gridItem.transform)
                    {
                        if (childItem.gameObject.name == "Text")
                        {
                            // Stacks above 1 show their count, except in the shop (-2). Otherwise
                            // StdMode 4 items show their name. All other items leave the prefab's
                            // text unchanged.
                            if (item.Count > 1 && storeWhere != -2)
                            {
                                childItem.gameObject.GetComponent<Text>().text = string.Empty + item.Count;
                            }
                            else if (item.Items.StdMode == 4)
                            {
                                childItem.gameObject.GetComponent<Text>().text = string.Empty + item.Items.Name;
                            }
                        }

                        if (childItem.gameObject.name == "ImageItem")
                        {
                            Sprite icon = null;
                            if (item.Items.Source >= 585)
                            {
                                icon = GetSpriteResources("Items" + item.Items.Source, "Items" + item.Items.Source);
                            }
                            else
                            {
                                icon = GetSpriteResources(string.Empty + item.Items.Source, "Items");
                            }
                            childItem.gameObject.GetComponentInChildren<Image>().sprite = icon;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets temHumItems to the clicked item, then opens and fills the description panel. Senders
    /// that are not HumItems are ignored.
    /// </summary>
    private void gridItemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            HumItems item = sender as HumItems;
            if (item != null)
            {
                temHumItems = item;
                panelItemDesc.SetActive(true);
                ShowItemDesc();
            }
        }
    }

    /// <summary>
    /// Dress slot clicks carry the slot index boxed as an int, set in BindDress. It is passed on as
    /// a string, which DressDownItem parses back.
    /// </summary>
    private void DressItemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            int dressIndex = (int)sender;
            DressDownItem(dressIndex.ToString());
        }
    }


    /// <summary>
    /// Switches to the shop view. The mode flags are set so ShowItemDesc adds the comparison
    /// section. A request for shop category 4 is sent, and every other panel is hidden, including
    /// the item description. The grid is filled later, when the reply raises
    /// OnGetShopItemsEventCallback.
    /// </summary>
    public void ShowShop()
    {
        isInshop = true;

        isInPackage = false;
        isInSell = false;
        isInstore = false;

        Game.SendMessage(Operations.GetShopInfo(4));

        panelHumData.SetActive(false);
        panelFight.SetActive(false);
        PackagePanel.SetActive(false);
        storeUI.SetActive(false);
        shopUI.SetActive(true);
        panelScenes.SetActive(false);
        panelSkill.SetActive(false);
        panelTopLevel.SetActive(false);
        panelCity.SetActive(false);
        panelItemDesc.SetActive(false);
    }

    /// <summary>
    /// Binds GameSettings.shopItemsList into the shop panel by passing storeWhere -2.
    /// </summary>
    private void OnGetShopItemsEventCallback(EventBase eb)
    {
        BindGridItem(GameSettings.shopItemsList, -2);
    }

    /// <summary>
    /// Requests a shop category by its StdMode number given as text; int.Parse throws on
    /// non-numeric input. The reply is bound by the same callback as ShowShop.
    /// </summary>
    public void ShowShopItemsByStdMode(string stdMode)
    {
        Game.SendMessage(Operations.GetShopInfo(int.Parse(stdMode)));
    }

    public void HideShop()
    {
        isInshop = false;
        shopUI.SetActive(false);
    }

    /// <summary>
    /// Sets MapIndex before any check, so the selection changes even when no fight starts. Each
    /// scene button is marked selected or not. A fight starts only when lblMessage shows an empty,
    /// searching, battle-header or mining text. Otherwise a system message says the current battle
    /// must end first.
    /// </summary>
    public void SelectSecen(string mapIndex)
    {
        isInTower = false;

        MapIndex = int.Parse(mapIndex);
        // Covers buttons 1 to 14; at 14 the object is looked up under the "btnScene14Panel" name
        // instead.
        for (int i = 1; i < 15; i++)
        {
            GameObject btnScenes = GameObject.Find("btnScene" + i);
            if (i >= 14)
            {
                btnScenes = GameObject.Find("btnScene" + i + "Panel");
            }
            if (btnScenes != null)
            {
                if (i == int.Parse(mapIndex))
                {
                    btnScenes.GetComponent<Image>().sprite = selectTexture;
                }
                else
                {
                    btnScenes.GetComponent<Image>().sprite = noSelectTexture;
                }
            }
        }

        if (lblMessage.text == string.Empty || lblMessage.text == "开始搜索新的怪物......"
            || lblMessage.text.Trim() == "战斗信息" || lblMessage.text == "你正在挖矿中......")
        {
            StartFight();
            if (panelScenes != null)
            {
                panelScenes.SetActive(false);
                panelFight.SetActive(true);
            }
        }
        else
        {
            lblSystemMessage.text = "战斗未结束，不能选择新副本";
        }
    }

    /// <summary>
    /// 隐藏按钮
    /// </summary>
    /// <param name="btnName"></param>
    private void HideButton(string btnName)
    {
        // Disables only the Button component, so the object stays visible but stops reacting to
        // clicks. A missing object is ignored.
        GameObject button = GameObject.Find(btnName);
        if (button != null)
        {
            button.GetComponent<Button>().enabled = false;
        }
    }
    /// <summary>
    /// 显示按钮
    /// </summary>
    /// <param name="btnName"></param>
    private void ShowButton(string btnName)
    {
        // Enables the Button component again; a missing object is ignored.
        GameObject button = GameObject.Find(btnName);
        if (button != null)
        {
            button.GetComponent<Button>().enabled = true;
        }
    }
    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartFight()
    {
        if (GameSettings.humData == null)
        {
            FreshHumData();
            return;
        }

        if (GameSettings.humData.TotalFightCount <= 0)
        {
            lblSystemMessage.text = "今天战斗次数已经用完！";
            btnStartFight.SetActive(false);
            btnEndFight.SetActive(false);
            return;
        }
        lblSystemMessage.text = "开始战斗.....";
        isFightEnd = false;
        EndDigMineral();
        if (GameSettings.humData != null)
        {
            // The request carries the current map index as text, with MIMID left at 0 and
            // MonsterName empty.
            MonsterInMap mim = new MonsterInMap();
            mim.MIMID = 0;
            mim.MapCode = MapIndex.ToString();
            mim.MonsterName = string.Empty;
            Game.SendMessage(Operations.GetMonsterInMap(mim));
        }
    }

    /// <summary>
    /// 停止战斗
    /// </summary>
    public void EndFight()
    {
        // Acts only when lblMessage shows one of the idle texts. It then stops every coroutine on
        // this component, clears the message, zeroes the monster and pet counters, blanks their
        // labels and drops GameSettings.monsterList.
        if (lblMessage.text == "开始搜索新的怪物......"
            || lblMessage.text.Trim() == "战斗信息" || lblMessage.text == "你正在挖矿中......")
        {
            isFightEnd = true;
            StopAllCoroutines();
            StopCoroutine(ShowFightMessage());
            lblMessage.text = string.Empty;
            MonsterHp = 0;
            MonsterLife = 0;
            PetHp = 0;
            PetLife = 0;
            PetMp = 0;
            MonsterMaxMp = 0;
            lblMonsterName.text = string.Empty;
            lblPetName.text = string.Empty;
            lblPetLife.text = string.Empty;
            GameSettings.monsterList = null;
        }
    }

    /// <summary>
    /// Reply to the monster request sent by StartFight; it hands control to ContinueFight.
    /// </summary>
    private void OnGetMonsterInMapEventCallback(EventBase eb)
    {
        ContinueFight();
    }

    /// <summary>
    /// Shows the ranking panel and hides the other character's panel. The ranking request is sent
    /// only when humData is loaded.
    /// </summary>
    public void GetTopLevel()
    {
        panelTopLevel.SetActive(true);
        panelOtherHumdata.SetActive(false);
        if (GameSettings.humData != null)
        {
            Game.SendMessage(Operations.GetTopLevelHumData());
        }
    }
}
