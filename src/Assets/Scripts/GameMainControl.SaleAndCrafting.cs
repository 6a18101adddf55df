/*
 * Runs the auction house, crafting, luck transfer, equipment enhancement, tower entry and
 * broadcast chat for the main game screen. Server replies arrive as EventBase callbacks, and each
 * callback casts eventValue to the type it expects: a list of Sale, an int count or a bool success
 * flag. Requests go out through Game.SendMessage using the Operations builders. State is shared
 * through fields of the partial class: temHumItems and temSale hold the item being acted on,
 * AppConst.PageIndex and SaleTotalCount drive auction paging, and the isIn... flags record the
 * current UI mode, so entering one mode clears the others. The sale-count handler settles the page
 * index and then requests that page, and the list handler renders it and redraws the paging
 * buttons.
 */
using SimpleFramework;
using Components.Entities;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using SimpleFramework.Manager;
using UnityEngine.EventSystems;
using System.Linq;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the auction rows from a server list of Sale. It first requests fresh character
    /// data, then returns early if the row panel is not in the scene. Old rows are destroyed before
    /// the null check, so a null list leaves the panel empty. Each row's child objects are matched
    /// by exact name and filled from the Sale.
    /// </summary>
    private void OnGetSaleListResult(EventBase eb)
    {
        FreshHumData();
        List<Sale> lst = (List<Sale>)eb.eventValue;

        Debug.Log("获取拍卖行数据");
        GameObject saleRowRoot = GameObject.Find("PanelSaleItemList");
        if (saleRowRoot == null)
        {
            return;
        }
        // The paging buttons are redrawn from the current page index and the last known total,
        // before any rows are built.
        GetSalePageInfo(AppConst.PageIndex, SaleTotalCount);

        // Unity's Destroy is deferred to the end of the frame, so the children stay in the
        // hierarchy while this loop walks them.
        foreach (Transform child in saleRowRoot.transform)
        {
            Destroy(child.gameObject);
        }

        int i = 0;

        if (lst == null)
        {
            return;
        }

        foreach (Sale sale in lst)
        {
            HumItems item = sale.HumItems;
            GameObject saleRow = GameObject.Instantiate<GameObject>(saleItemSources);
            // Rows are named by their zero-based position in the list.
            saleRow.name = i.ToString();
            i++;
            // Assigning transform.parent keeps world transforms, so the local scale is reset to 1
            // below to undo any parent scaling.
            saleRow.transform.parent = saleRowRoot.transform;

            RectTransform rowRt = saleRow.GetComponent<RectTransform>();

            rowRt.transform.localScale = new Vector3(1f, 1f, 1f);
            foreach (Transform child in saleRow.transform)
            {
                if (child.gameObject.name == "ItemName")
                {
                    child.gameObject.GetComponent<Text>().text = sale.HumItems.Items.Name;
                }
                if (child.gameObject.name == "ItemPrice")
                {
                    child.gameObject.GetComponent<Text>().text = "价格：" + sale.Diamond + "元宝 数量：" + sale.HumItems.Count;
                }
                if (child.gameObject.name == "ItemSaler")
                {
                    child.gameObject.GetComponent<Text>().text = "卖家：" + sale.Saler;
                }
                if (child.gameObject.name == "ItemIcon")
                {
                    // Icons normally load from "Items/<Source>". A Source of 585 or more uses a
                    // folder and asset both named "Items"+Source, so Source 600 loads
                    // "Items600/Items600".
                    Sprite icon = GetSpriteResources(string.Empty + sale.HumItems.Items.Source, "Items");
                    if (sale.HumItems.Items.Source >= 585)
                    {
                        icon = GetSpriteResources("Items" + sale.HumItems.Items.Source, "Items" + sale.HumItems.Items.Source);
                    }
                    child.gameObject.GetComponent<Image>().sprite = icon;

                    // Each icon gets its own click component with the Sale as sender. A click
                    // opens the listing's description through saleitemShowClick_ItemClickEvent.
                    child.gameObject.AddComponent(itemClickCtrl);
                    ItemClickCtrl ctrl = child.gameObject.GetComponent<ItemClickCtrl>();
                    ctrl.sender = sale;
                    ctrl.ItemClickEvent += new ItemClick(saleitemShowClick_ItemClickEvent);
                }

                //蒙版
                if (child.gameObject.name == "ItemMask")
                {
                    Sprite maskSrc = whiteTexture;

                    // The mask colour comes from the total bonus points across eight stats: 0
                    // gives white, 1 blue, 2 yellow and 3 or more red. For example, AC 1 plus Luck
                    // 2 sums to 3, which gives red. A negative sum matches no branch and keeps the
                    // white default.
                    int propCount = item.AC + item.DC + item.MAC + item.Luck + item.MC
                                + item.MP + item.HP + item.SC;

                    if (propCount == 0)
                    {
                        maskSrc = whiteTexture;
                    }
                    else if (propCount == 1)
                    {

                        maskSrc = blueTexture;
                    }
                    else if (propCount == 2)
                    {
                        maskSrc = yellowTexture;
                    }
                    else if (propCount >= 3)
                    {
                        maskSrc = redTexture;
                    }

                    // These two item IDs always get the red mask, whatever their stats.
                    if (item.Items.ItemID == 398 || item.Items.ItemID == 176)
                    {
                        maskSrc = redTexture;
                    }
                    child.gameObject.GetComponent<Image>().sprite = maskSrc;
                }

                if (child.gameObject.name == "btnBuy")
                {
                    child.gameObject.AddComponent(itemClickCtrl);
                    ItemClickCtrl ctrl = child.gameObject.GetComponent<ItemClickCtrl>();
                    // A listing owned by the current character shows its remaining hours while it
                    // is under 24 hours old, and a withdraw action after that. Other players'
                    // listings get a buy action. Example: added 5.5 hours ago, the cast gives 5
                    // and the label shows 24 - 5 = 19 hours.
                    if (sale.Saler == GameSettings.humData.sChrName)
                    {
                        TimeSpan ts = DateTime.Now - sale.AddTime;
                        // In the under-24-hour branch the control gets no sender or handler, so
                        // clicking the button does nothing.
                        if (ts.TotalHours < 24)
                        {

                            child.gameObject.GetComponentInChildren<Text>().text = "剩" + (24 - (int)(DateTime.Now - sale.AddTime).TotalHours) + "小时";
                        }
                        else
                        {
                            child.gameObject.GetComponentInChildren<Text>().text = "撤下";

                            ctrl.sender = sale;
                            ctrl.ItemClickEvent += new ItemClick(CancleSaleItem);
                            ctrl.senderGameObject = child.gameObject;
                        }
                    }
                    else
                    {

                        child.gameObject.GetComponentInChildren<Text>().text = "拍下";
                        ctrl.sender = sale;
                        // A click stores the Sale in temSale and temHumItems and opens a
                        // confirmation. BuySaleItem reads those same two fields.
                        ctrl.ItemClickEvent += new ItemClick(saleitemClick_ItemClickEvent);
                        ctrl.senderGameObject = child.gameObject;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 物品交易界面交易物品悬浮
    /// </summary>
    /// <param name="sender"></param>
    private void itemClick_MouseEnterEvent(object sender)
    {

        // The tooltip chosen depends on isInSale: in sale mode the item is shown as a listing,
        // otherwise as a normal item.
        if (!isInSale)
        {
            ShowItemToolTips(sender);
        }
        else
        {
            ShowSaleItemToolTips(sender);
        }

    }

    private void itemClick_MouseExitEvent(object sender)
    {
        HideItemToolTips("0");
    }

    /// <summary>
    /// 人物装备悬浮
    /// </summary>
    /// <param name="sender"></param>
    private void DressitemClick_MouseEnterEvent(object sender)
    {
        // The sender must be a boxed int holding the equipment slot index; any other type throws
        // InvalidCastException.
        int dressbagindex = (int)sender;
        ShowDressItemToolTips(dressbagindex.ToString());
    }

    /// <summary>
    /// Receives the total number of listings. With 10 or fewer there is only one page, so the page
    /// index is forced to 0. The handler then redraws the paging buttons and requests the current
    /// page for the current sale type.
    /// </summary>
    private void OnGetSaleListCountResult(EventBase eb)
    {
        SaleTotalCount = (int)eb.eventValue;
        Debug.Log("总数为：" + SaleTotalCount);

        if (SaleTotalCount <= 10)
        {
            AppConst.PageIndex = 0;
        }
        GetSalePageInfo(AppConst.PageIndex, SaleTotalCount);
        SaleType saleType = new SaleType();

        saleType.PageIndex = AppConst.PageIndex;
        saleType.TypeId = AppConst.SaleType;

        Debug.Log("获取类型为：" + saleType.TypeId + "页数为:" + saleType.PageIndex);

        Game.SendMessage(Operations.GetSaleList(saleType));

    }

    /// <summary>
    /// Works out the page count as the total divided by 10, rounded up, and shows or hides the
    /// previous and next buttons. Each handler is removed before it is added, so repeated calls
    /// leave one subscription per button; removing a delegate that was never added does nothing.
    /// </summary>
    private void GetSalePageInfo(int pageIndex, int TotalCount)
    {

        ItemClickCtrl sctrlLast = btnLast.GetComponent<ItemClickCtrl>();
        sctrlLast.ItemClickEvent -= new ItemClick(GetLastSaleListPage);
        sctrlLast.ItemClickEvent += new ItemClick(GetLastSaleListPage);

        ItemClickCtrl sctrlNext = btnNext.GetComponent<ItemClickCtrl>();
        sctrlNext.ItemClickEvent -= new ItemClick(GetNextSaleListPage);
        sctrlNext.ItemClickEvent += new ItemClick(GetNextSaleListPage);

        // Examples: 25 listings gives 2.5, which rounds up to 3 pages; 20 gives exactly 2; 0
        // leaves pages at 0.
        double pages = 0;

        if (TotalCount > 0)
        {
            pages = TotalCount / 10d;
        }
        if (pages > (int)pages)
        {
            pages++;
        }
        // With at most one page both buttons are hidden and their senders reset to 0. The checks
        // below can still show the previous button again when pageIndex is above 0.
        if (pages <= 1)
        {
            sctrlLast.sender = 0;
            sctrlNext.sender = 0;

            btnLast.SetActive(false);
            btnNext.SetActive(false);
        }
        else
        {

            btnLast.SetActive(true);
            btnNext.SetActive(true);
        }

        if (pageIndex == 0)
        {
            btnLast.SetActive(false);
        }
        else
        {
            int lastPageIndex = pageIndex - 1;
            // The previous button carries pageIndex - 1 as its sender, and GetLastSaleListPage
            // reads it back.
            sctrlLast.sender = lastPageIndex;

            btnLast.SetActive(true);
        }
        // The next button is hidden on the last page (index pages - 1) or when there are no pages.
        // For 3 pages, index 2 hides it, while index 1 gives the button sender 2.
        if (pageIndex == (int)(pages - 1) || (int)pages == 0)
        {
            btnNext.SetActive(false);
        }
        else
        {
            int nextPageIndex = pageIndex + 1;
            sctrlNext.sender = nextPageIndex;
            btnNext.SetActive(true);
        }
    }

    /// <summary>
    /// The sender is the page index stored by GetSalePageInfo; a negative value is clamped to 0.
    /// Only the request is sent here. The buttons are redrawn when OnGetSaleListResult calls
    /// GetSalePageInfo.
    /// </summary>
    private void GetLastSaleListPage(object sender, GameObject parent)
    {
        AppConst.PageIndex = (int)sender;

        if (AppConst.PageIndex < 0)
        {
            AppConst.PageIndex = 0;
            btnLast.SetActive(false);
        }

        SaleType saleType = new SaleType();
        saleType.PageIndex = AppConst.PageIndex;
        saleType.TypeId = AppConst.SaleType;

        Game.SendMessage(Operations.GetSaleList(saleType));
    }
    /// <summary>
    /// Same steps as GetLastSaleListPage; only the sender value differs.
    /// </summary>
    private void GetNextSaleListPage(object sender, GameObject parent)
    {
        AppConst.PageIndex = (int)sender;

        if (AppConst.PageIndex < 0)
        {
            AppConst.PageIndex = 0;
            btnLast.SetActive(false);
        }

        SaleType saleType = new SaleType();
        saleType.PageIndex = AppConst.PageIndex;
        saleType.TypeId = AppConst.SaleType;

        Game.SendMessage(Operations.GetSaleList(saleType));
    }

    /// <summary>
    /// Opens the description panel for a listing. It switches the mode flags to sale and stores the
    /// listing in temHumItems and temSale before ShowItemDesc runs.
    /// </summary>
    private void saleitemShowClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            Sale sale = sender as Sale;

            if (sale != null)
            {
                panelItemDesc.SetActive(true);

                isInhumData = false;

                isInSale = true;

                temHumItems = sale.HumItems;
                temSale = sale;

                ShowItemDesc();
            }
        }


    }
    private void saleitemClick_ItemClickEvent(object sender, GameObject senderGameObject)
    {

        if (sender != null)
        {
            Sale sale = sender as Sale;
            if (sale != null)
            {
                temHumItems = sale.HumItems;
                temSale = sale;

                // The price is wrapped in rich-text colour tags so it shows in red inside the
                // prompt.
                ShowConfirmFrm(temHumItems, "你确认要拍下该物品么？这将花费<color=red>" + sale.Diamond + "</color>元宝", 0);
            }
        }

    }
    /// <summary>
    /// Sends a purchase for temSale after two checks: a character cannot buy its own listing, and
    /// its diamonds must cover the price. Before sending, Buyer is set on the shared Sale object to
    /// the character's index. Nothing happens while temHumItems is null.
    /// </summary>
    private void BuySaleItem()
    {
        if (temHumItems != null)
        {
            if (temSale.Saler == GameSettings.humData.sChrName)
            {
                lblItemAlertMessage.text = "不能拍下自己的物品";
            }
            else if (GameSettings.humData.nGameDiamond >= temSale.Diamond)
            {
                temSale.Buyer = GameSettings.humData.nIdx;
                Game.SendMessage(Operations.BuySaleItem(temSale));

                panelItemDesc.SetActive(false);
            }
            else
            {
                lblItemAlertMessage.text = "你的元宝不足";
            }
        }
    }
    /// <summary>
    /// 撤下物品
    /// </summary>
    private void CancleSaleItem(object sender, GameObject senderGameObject)
    {
        // The withdraw button is hidden before the request is sent, so it cannot be pressed again
        // for this row.
        if (senderGameObject != null)
        {
            senderGameObject.SetActive(false);
        }
        if (sender != null)
        {
            Sale sale = sender as Sale;

            if (sale != null)
            {
                Game.SendMessage(Operations.CancleSaleItem(sale));
            }
        }
    }

    /// <summary>
    /// Puts all or part of the temHumItems stack up for sale. Quantity and price come from text
    /// fields. Each must be at least 1, and the character must hold at least 1 diamond for the fee.
    /// Selling the whole stack moves the item itself; selling part lowers the local count and sends
    /// a copy holding only the sold quantity.
    /// </summary>
    public void PutItemToSale()
    {
        Debug.Log("PutItemToSale");
        Sale sale = new Sale();
        HumItems humItem = new HumItems();

        Text alertTxt = GameObject.Find("lblItemSaleAlertMessage").GetComponent<Text>();

        int num = 0;
        int price = 0;


        if (txtItemInSaleNum.text != string.Empty)
        {
            // If parsing fails, for example on "1,000" or non-numeric text, TryParse leaves num at
            // 0, which the check below rejects.
            int.TryParse(txtItemInSaleNum.text.Trim(), out num);
        }
        if (txtItemInSalePrice.text != string.Empty)
        {
            int.TryParse(txtItemInSalePrice.text.Trim(), out price);
        }
        if (num < 1)
        {
            alertTxt.text = "数量必须大于等于1";
            return;
        }
        if (price < 1)
        {
            alertTxt.text = "价格必须大于等于1";
            return;
        }
        if (GameSettings.humData.nGameDiamond < 1)
        {
            alertTxt.text = "手续费需要1元宝";
            return;
        }

        if (num > temHumItems.Count)
        {
            alertTxt.text = "数量超过了该物品的数目";
            return;
        }
        else if (num == temHumItems.Count)
        {
            // The whole stack is listed: the existing item object is sent with a new StoreWhere
            // value, and its Idx is recorded as HIId.
            temHumItems.StoreWhere = -3;
            sale.HumItems = temHumItems;

            sale.HIId = (int)temHumItems.Idx;
        }
        else
        {
            // The local count is lowered before any server reply. For a stack of 10 with num 3,
            // the character keeps 7 and the copy carries 3.
            temHumItems.Count -= num;

            humItem.AC = temHumItems.AC;
            humItem.DC = temHumItems.DC;
            humItem.HP = temHumItems.HP;
            humItem.HumIdx = temHumItems.HumIdx;
            humItem.Idx = temHumItems.Idx;
            humItem.IsNew = true;
            humItem.ItemIdx = temHumItems.ItemIdx;
            humItem.Items = temHumItems.Items;
            humItem.Luck = temHumItems.Luck;
            humItem.MAC = temHumItems.MAC;
            humItem.MakeCount = temHumItems.MakeCount;
            humItem.Maker = temHumItems.Maker;
            humItem.MC = temHumItems.MC;
            humItem.MP = temHumItems.MP;
            humItem.SC = temHumItems.SC;
            // The copy keeps every stat of the source, is flagged IsNew, and gets its own
            // StoreWhere value and the sold count.
            humItem.StoreWhere = -11;
            humItem.Count = num;


            sale.HumItems = humItem;
        }

        sale.Diamond = price;
        sale.Saler = GameSettings.humData.sChrName;
        sale.AddTime = DateTime.Now;

        Game.SendMessage(Operations.PutItemInSale(sale));


        //返回拍卖行
        ClosepanelPutItemInSale();
        //关闭物品描述板
        panelItemDesc.SetActive(false);
        // ShowPanelCity hides panelSale, so ShowPanelSale must come after it to bring the sale
        // view back. The page index and mode flags are then reset so only sale mode stays on.
        ShowPanelCity();
        ShowPanelSale();

        AppConst.PageIndex = 0;
        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;

        //交易物品图标
        isInSale = true;
    }

    /// <summary>
    /// Opens the listing panel for temHumItems. The icon follows the same 585 rule as the auction
    /// rows and is sized to the texture's native pixel size. The quantity field is prefilled with
    /// the full stack count.
    /// </summary>
    public void ShowpanelPutItemInSale()
    {
        panelPutItemInSale.SetActive(true);

        if (temHumItems != null)
        {
            Image imgItemIcon = GameObject.Find("ImageSaleItemIcon").GetComponent<Image>();
            Sprite icon = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");

            if (temHumItems.Items.Source >= 585)
            {
                icon = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
            }
            imgItemIcon.sprite = icon;

            RectTransform rt = GameObject.Find("ImageSaleItemIcon").GetComponent<RectTransform>();

            rt.sizeDelta = new Vector2(icon.texture.width, icon.texture.height);

            txtItemInSaleNum.text = temHumItems.Count.ToString();
        }
    }

    public void ClosepanelPutItemInSale()
    {
        panelPutItemInSale.SetActive(false);
    }

    /// <summary>
    /// Toggles sale mode and turns off sell and luck-transfer modes.
    /// </summary>
    public void SaleItem()
    {
        isInSale = !isInSale;

        isInSell = false;

        //修改幸运开关
        isInChangeLuck = false;
        // The cursor is only swapped on the Windows player, the Windows web player and the Windows
        // editor. Elsewhere only the flags change.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInSale)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(saleCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }

    /// <summary>
    /// Shows the city panel and hides the mineral and sale panels.
    /// </summary>
    public void ShowPanelCity()
    {
        panelCity.SetActive(true);
        panelMineral.SetActive(false);
        panelSale.SetActive(false);
    }
    private void ClosePanelCity()
    {
        panelCity.SetActive(false);
    }

    public void ReturnHumList()
    {
        // Starts loading the scene at build index 1 asynchronously.
        Application.LoadLevelAsync(1);
    }
    #region 每日签到
    /// <summary>
    /// A true result means the sign-in was accepted, and character data is refreshed to pick up any
    /// change. A false result shows the once-per-day message.
    /// </summary>
    private void OnGetSignResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;

        if (result)
        {
            lblSettingsMessage.text = "签到成功！";

            FreshHumData();
        }
        else
        {
            lblSettingsMessage.text = "每天只能签到一次！";
        }
    }
    public void HumSign()
    {
        HumSign humSign = new HumSign();
        humSign.HumIdx = GameSettings.humData.nIdx;
        Game.SendMessage(Operations.HumSign(humSign));

    }
    #endregion
    //合成双修符
    private void OnGetMakeFlyResult(EventBase eb)
    {
        // On success the package view is reloaded through ShowPackage(false) so the crafted item
        // appears.
        bool result = (bool)eb.eventValue;

        if (result)
        {
            lblDigMineral.text = "合成成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成失败！";
        }
    }

    /// <summary>
    /// The type value is passed to the server unchanged; this method checks nothing.
    /// </summary>
    public void MakeFly(int type)
    {
        MakeFly make = new MakeFly();
        make.HumIdx = GameSettings.humData.nIdx;
        make.Type = type;
        Game.SendMessage(Operations.MakeFly(make));
    }

    public void GatherBook()
    {

        // The 50-diamond cost is checked here before the request is sent.
        if (GameSettings.humData.nGameDiamond < 50)
        {
            lblDigMineral.text = "合成书籍需要50元宝！";

            return;
        }
        else
        {
            Game.SendMessage(Operations.MakeBook(GameSettings.humData.nIdx));
        }

    }
    private void OnGetMakeBookResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;

        if (result)
        {
            lblDigMineral.text = "合成书籍成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成书籍失败！";
        }
    }
    /// <summary>
    /// Sends the equipment request with no local cost check.
    /// </summary>
    public void GatherEqip()
    {
        Game.SendMessage(Operations.MakeEquip(GameSettings.humData.nIdx));
    }
    /// <summary>
    /// Same result pattern as book crafting: on success the package is reloaded.
    /// </summary>
    private void OnGetMakeEquipResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;

        if (result)
        {
            lblDigMineral.text = "合成碎片成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成碎片失败！";
        }
    }

    /// <summary>
    /// change luck value
    /// </summary>
    public void ChangeLuckItem()
    {

        // Toggles luck-transfer mode and turns off sell and sale modes. The cursor follows the
        // same Windows-only rule as SaleItem.
        isInChangeLuck = !isInChangeLuck;

        isInSell = false;
        isInSale = false;

        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInChangeLuck)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(changeLuckCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }

    //change luck value to new equipment
    public void ChangeItemLuckToNewItem()
    {
        // Needs at least 50 diamonds, then opens a confirmation naming the target item in
        // temHumItems. All other mode flags are cleared and isInChangeLuck is set to true.
        Text alertTxt = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();

        if (GameSettings.humData.nGameDiamond < 50)
        {
            alertTxt.text = "传承需要50元宝";
            return;
        }


        ShowConfirmFrm(temHumItems, "你确认要把幸运值传承到<color=red>" + temHumItems.Items.Name + "</color>上吗？", 3);

        AppConst.PageIndex = 0;

        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        isInSale = false;
        isInChangeLuck = true;
    }
    /// <summary>
    /// Shows the transfer panel with its cost text. The icon here always loads from the "Items"
    /// folder and is drawn at twice the texture size. The button's scale is restored to 1 because
    /// OnChangeLuckResult collapses it after a success. Its listeners are cleared before one is
    /// added, so opening the panel again does not stack handlers.
    /// </summary>
    public void ShowChangeLuckPanel()
    {
        if (panelChangeLuckItem != null)
        {
            panelChangeLuckItem.SetActive(true);

            Text alertTxt = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();

            alertTxt.text = "传承需要花费50元宝";

            if (temHumItems != null)
            {
                Image imgItemIcon = GameObject.Find("ImageChangeLuckItemIcon").GetComponent<Image>();
                Sprite icon = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");

                imgItemIcon.sprite = icon;

                RectTransform rt = GameObject.Find("ImageChangeLuckItemIcon").GetComponent<RectTransform>();

                rt.sizeDelta = new Vector2(icon.texture.width * 2, icon.texture.height * 2);

                foreach (Transform child in GameObject.Find("PanelChangeLuckItem").transform)
                {
                    if (child.gameObject.name == "btnChangeLuckItem")
                    {
                        Button btnChangeLuckItem = child.gameObject.GetComponent<Button>();
                        btnChangeLuckItem.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);

                        btnChangeLuckItem.onClick.RemoveAllListeners();
                        btnChangeLuckItem.onClick.AddListener(() =>
                        {
                            ChangeItemLuckToNewItem();
                        });

                        break;
                    }
                }
            }
        }
    }

    public void CloseChangeLuckPanel()
    {
        panelChangeLuckItem.SetActive(false);
    }
    private void OnChangeLuckResult(EventBase eb)
    {
        Text alertTxt = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();

        bool result = (bool)eb.eventValue;

        if (result)
        {
            alertTxt.text = "传承成功！";

            foreach (Transform child in GameObject.Find("PanelChangeLuckItem").transform)
            {
                if (child.gameObject.name == "btnChangeLuckItem")
                {
                    Button btnChangeLuckItem = child.gameObject.GetComponent<Button>();
                    // Setting the x scale to 0 hides the button while leaving it active;
                    // ShowChangeLuckPanel restores it.
                    btnChangeLuckItem.GetComponent<RectTransform>().transform.localScale = new Vector3(0, 1, 1);
                    break;
                }
            }
        }
        else
        {
            alertTxt.text = "传承失败！";
        }

    }

    public void ShowPowerEquipCursor()
    {
        // Toggles enhancement mode and clears the sell, sale and luck-transfer modes.
        isInPowerEquip = !isInPowerEquip;

        isInSell = false;
        isInSale = false;
        isInChangeLuck = false;

        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInPowerEquip)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(powerEquipCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }

    public void ShowPowerEquipPanel()
    {
        if (panelPowerEquipItem != null)
        {
            panelPowerEquipItem.SetActive(true);

            Text alertTxt = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();

            if (temHumItems != null)
            {
                // The cost is MakeCount + 1 diamonds; MakeCount 4 costs 5. PowerEquipSubmit checks
                // the same amount.
                alertTxt.text = "强化需要花费" + (temHumItems.MakeCount + 1) + "元宝";

                Image imgItemIcon = GameObject.Find("imgPowerItem").GetComponent<Image>();
                Sprite icon = null;
                if (temHumItems.Items.Source >= 585)
                {
                    icon = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
                }
                else
                {
                    icon = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
                }
                imgItemIcon.sprite = icon;

                RectTransform rt = GameObject.Find("imgPowerItem").GetComponent<RectTransform>();

                rt.sizeDelta = new Vector2(icon.texture.width * 2, icon.texture.height * 2);
            }
        }
    }

    /// <summary>
    /// Turns the dropdown choice into a single-stat request on temHumItems and opens a
    /// confirmation. The dropdown is looked up before the null check on temHumItems.
    /// </summary>
    public void PowerEquipSubmit()
    {
        Dropdown ddl = GameObject.Find("ddlPower").GetComponent<Dropdown>();
        Debug.Log("你选择了" + ddl.value);
        if (temHumItems == null)
        {
            return;
        }

        Text alertTxt = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();

        if (GameSettings.humData.nGameDiamond < (temHumItems.MakeCount + 1))
        {
            alertTxt.text = "你的元宝不够！";
            return;
        }

        // All eight stats are zeroed in place on the shared temHumItems, so afterwards at most one
        // stat is 1.
        temHumItems.AC = 0;
        temHumItems.DC = 0;
        temHumItems.HP = 0;
        temHumItems.Luck = 0;
        temHumItems.MAC = 0;
        temHumItems.MC = 0;
        temHumItems.MP = 0;
        temHumItems.SC = 0;

        // Dropdown index order is 0 DC, 1 AC, 2 MAC, 3 MP, 4 SC, 5 HP, 6 MC, 7 Luck. Any other
        // index leaves every stat at 0.
        if (ddl.value == 0)
        {
            temHumItems.DC = 1;
        }
        else if (ddl.value == 1)
        {
            temHumItems.AC = 1;
        }
        else if (ddl.value == 2)
        {
            temHumItems.MAC = 1;
        }
        else if (ddl.value == 3)
        {
            temHumItems.MP = 1;
        }
        else if (ddl.value == 4)
        {
            temHumItems.SC = 1;
        }
        else if (ddl.value == 5)
        {
            temHumItems.HP = 1;
        }
        else if (ddl.value == 6)
        {
            temHumItems.MC = 1;
        }
        else if (ddl.value == 7)
        {
            temHumItems.Luck = 1;
        }

        ShowConfirmFrm(temHumItems, "你确认要强化<color=red>" + temHumItems.Items.Name + "</color>吗？", 4);

        AppConst.PageIndex = 0;

        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        isInSale = false;
        isInChangeLuck = false;
        isInPowerEquip = true;
    }

    /// <summary>
    /// On success the package is reloaded so the enhanced item appears.
    /// </summary>
    private void OnPowerEquipItemResult(EventBase eb)
    {
        Text alertTxt = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();

        bool result = (bool)eb.eventValue;

        if (result)
        {
            alertTxt.text = "强化成功！";
            ShowPackage(false);
        }
        else
        {
            alertTxt.text = "强化失败！";
        }

    }

    public void ClosePowerEquipPanel()
    {
        panelPowerEquipItem.SetActive(false);
    }
    public void EnterTower()
    {
        // Entering is allowed only when lblMessage is empty or shows one of the idle texts; the
        // label text itself serves as the fight-state check. Any other text refuses entry.
        if (lblMessage.text == string.Empty || lblMessage.text == "开始搜索新的怪物......" || lblMessage.text.Trim() == "战斗信息" || lblMessage.text == "你正在挖矿中......")
        {

        }
        else
        {
            lblSystemMessage.text = "战斗未结束，不能进入通天塔";
            return;
        }
        lblSystemMessage.text = "进入通天塔.....";
        isFightEnd = false;
        // panelFight is only switched on when panelScenes exists.
        if (panelScenes != null)
        {
            panelScenes.SetActive(false);
            panelFight.SetActive(true);
        }
        if (GameSettings.humData != null)
        {
            // The request carries the current TowerId and the character name; isInTower then
            // routes continue events to ContinueTower.
            Tower tower = new Tower();
            tower.Id = TowerId;
            tower.HumName = GameSettings.humData.sChrName;
            Game.SendMessage(Operations.EnterTower(tower));
            isInTower = true;
        }
    }
    /// <summary>
    /// When TowerFightCount has run out, the run ends: the fight buttons come back, the tower
    /// button is hidden and EndFight runs. Otherwise TowerId is incremented and the next floor is
    /// requested.
    /// </summary>
    public void ContinueTower()
    {
        if (GameSettings.humData.TowerFightCount <= 0)
        {
            lblSystemMessage.text = "通天塔战斗已经失败！";

            btnStartFight.SetActive(true);
            btnEndFight.SetActive(true);

            GameObject.Find("btnTowerFight").SetActive(false);

            isInTower = true;

            EndFight();

        }
        else
        {
            if (GameSettings.humData != null)
            {
                TowerId += 1;

                Tower tower = new Tower();
                tower.Id = TowerId;
                tower.HumName = GameSettings.humData.sChrName;
                Game.SendMessage(Operations.EnterTower(tower));
                isInTower = true;
            }
        }
    }

    /// <summary>
    /// 广播聊天
    /// </summary>
    public void SendSpeakContent()
    {
        // Sends a chat broadcast at most once every 2 seconds, tracked by lastSpeakTime. Empty
        // input, or a send inside the 2 seconds, is ignored and the text is kept.
        InputField txtSpeack = GameObject.Find("txtTalkContent").GetComponent<InputField>();

        if (txtSpeack == null)
        {
            return;
        }
        if (txtSpeack.text.Length <= 0)
        {
            return;
        }

        if ((DateTime.Now - lastSpeakTime).TotalSeconds >= 2)
        {
            Speak speak = new Speak();

            speak.HumIdx = GameSettings.humData.nIdx;
            // The content is built as one rich-text line in yellow, with the sender's name in
            // brackets.
            speak.SpeakContent = "<color=yellow>" + "【" + GameSettings.humData.sChrName + "】：" + txtSpeack.text.Trim() + "</color>";

            Game.SendMessage(Operations.SpeakBroadCast(speak));
            lastSpeakTime = DateTime.Now;


            txtSpeack.text = string.Empty;

            string[] lines = { "\n" };

            // Empty lines are dropped before counting. Once the label holds 4 or more lines it is
            // cleared, so it then shows only the new message.
            string[] linesArray = lblBroadCastMessage.text.Split(lines, StringSplitOptions.RemoveEmptyEntries);

            if (linesArray.Length >= 4)
            {
                lblBroadCastMessage.text = string.Empty;
            }
            lblBroadCastMessage.text += (speak.SpeakContent + "\n");
        }
    }

    /// <summary>
    /// 加载图片源
    /// </summary>
    /// <param name="resName"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private Sprite GetSpriteResources(string resName, string path)
    {
        // Tries Resources at "path/resName" first. If nothing is found it asks resourceManager,
        // with resName as both arguments. Any exception from that call is swallowed, so the result
        // can be null.
        Sprite icon = Resources.Load<Sprite>(path + "/" + resName);

        if (icon == null)
        {
            try
            {
                icon = resourceManager.LoadSpriteAsset(resName, resName);
            }
            catch
            { }
        }
        return icon;
    }

    private void FreshHumData()
    {
        // The request carries only GetSettings.sCharName; the data arrives later through its own
        // event.
        HumInfo humInfo = new HumInfo();
        humInfo.sChrName = GameSettings.sCharName;
        Game.SendMessage(Operations.GetUserHumData(humInfo));
    }

    private void OnGetFightMessageEventCallback(EventBase eb)
    {
        // The log line reads element 0, so an empty list throws before it is queued.
        List<FightMessage> lstFightMessage = (List<FightMessage>)eb.eventValue;

        Debug.Log("战斗信息行数：" + lstFightMessage.Count + " " + lstFightMessage[0].DropMessage);

        fightListQueque.Enqueue(lstFightMessage);

        // StopAllCoroutines stops every coroutine on this behaviour, not only ShowFightMessage,
        // before the display restarts over the queue.
        StopAllCoroutines();

        StartCoroutine(ShowFightMessage());
    }
    private void OnGetContinueFightEventCallback(EventBase eb)
    {
        // isInTower decides whether a continue event goes to ContinueFight or ContinueTower.
        if (!isInTower)
        {
            ContinueFight();
        }
        else
        {
            ContinueTower();
        }
    }
}
