/*
 * Drives the main game screen's side panels: the ranking and arena lists, viewing another player,
 * the skill list, broadcast text, mining, forging, offline auto-fight, auto-sell filters, VIP
 * levels, gift codes and the sale panel. Public methods are wired to UI buttons and send requests
 * through Game.SendMessage(Operations.X(...)). Server replies come back as EventBase callbacks,
 * which read GameSettings static fields or eb.eventValue and rebuild the matching UI. Mode flags
 * such as isInSell, isInSale and isShowOtherDress are shared with the rest of the partial class.
 * Mining repeats through one coroutine, held in digMineralMessage, until isDigEnd is set.
 */
using SimpleFramework;
using SimpleFramework.Manager;
using Components.Entities;
using Components.Enumerations;
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// Looks up the map's name by list position in GameSettings.mapList, and returns an empty
    /// string while that list is still null.
    /// </summary>
    private string GetMapName(int mapIdex)
    {
        if (GameSettings.mapList != null)
        {
            return GameSettings.mapList[mapIdex].MapName;
        }
        return string.Empty;
    }

    #region 天榜
    /// <summary>
    /// Rebuilds the ranking list from GameSettings.topLevelHumData. Old rows are removed, then one
    /// JJCItemSources row is made for each entry. The row's children are found by name (HumName,
    /// HumPKPoint, HeadIcon, btnPK). Each one is filled with the name plus VIP level, the character
    /// level, a job and sex portrait, and a view button.
    /// </summary>
    private void OnGetTopHumDataEventCallback(EventBase eb)
    {
        Debug.Log("获取排行榜数据");

        GameObject item = GameObject.Find("PanelTopLevelItemList");
        // Clears previous rows so a repeated event does not stack a second copy of the list.
        // Destroy takes effect at the end of the frame.
        foreach (Transform child in item.transform)
        {
            Destroy(child.gameObject);
        }

        if (GameSettings.topLevelHumData != null)
        {
            foreach (HumData data in GameSettings.topLevelHumData)
            {
                GameObject items = GameObject.Instantiate(JJCItemSources);
                items.transform.parent = item.transform;
                RectTransform rectTransform = items.GetComponent<RectTransform>();
                // Assigning transform.parent keeps the world scale, so the local scale is reset to
                // 1 to stop rows inheriting the canvas scaling.
                rectTransform.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in items.transform)
                {
                    if (child.gameObject.name == "HumName")
                    {
                        // The VIP level is derived from nBindGold through GetVipLevel. For
                        // example, nBindGold 45 gives "VIP 2".
                        child.gameObject.GetComponent<Text>().text = string.Empty + data.sChrName + " VIP " + GetVipLevel(data.nBindGold);
                    }
                    if (child.gameObject.name == "HumPKPoint")
                    {
                        child.gameObject.GetComponent<Text>().text = "等级：" + data.ablility.Level;
                    }
                    if (child.gameObject.name == "HeadIcon")
                    {
                        Sprite texture = null;
                        // The portrait is picked by job and then sex: btSex true takes the
                        // odd-numbered sprite (1, 3, 5) and false takes the even one. Any job
                        // outside the three known ones falls back to headTexture1.
                        JobTypeEnums job = (JobTypeEnums)data.btJob;
                        if (job == JobTypeEnums.Warrior)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture1;
                            }
                            else
                            {
                                texture = headTexture2;
                            }
                        }
                        else if (job == JobTypeEnums.Wizard)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture3;
                            }
                            else
                            {
                                texture = headTexture4;
                            }
                        }
                        else if (job == JobTypeEnums.Taos)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture5;
                            }
                            else
                            {
                                texture = headTexture6;
                            }
                        }
                        else
                        {
                            texture = headTexture1;
                        }
                        child.gameObject.GetComponent<Image>().sprite = texture;
                    }
                    if (child.gameObject.name == "btnPK")
                    {
                        // The player's own row hides the button. Other rows relabel it and attach
                        // an ItemClickCtrl whose sender is the row's character name, which is
                        // later read by topLevelitemClick_ItemClickEvent.
                        if (data.sChrName == GameSettings.sCharName)
                        {
                            child.gameObject.SetActive(false);
                        }
                        else
                        {
                            child.gameObject.GetComponentInChildren<Text>().text = "查看";
                            child.gameObject.SetActive(true);
                            child.gameObject.AddComponent<ItemClickCtrl>();
                            ItemClickCtrl itemClickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                            itemClickCtrl.sender = data.sChrName;
                            itemClickCtrl.ItemClickEvent += new ItemClick(topLevelitemClick_ItemClickEvent);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Turns the clicked name into a HumInfo request, with nIndx fixed at 0 and only the name
    /// filled in. The reply lands in OnGetOtherHumData.
    /// </summary>
    private void topLevelitemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            string humName = sender.ToString();
            HumInfo humInfo = new HumInfo();
            humInfo.nIndx = 0;
            humInfo.sChrName = humName;
            Game.SendMessage(Operations.GetOtherUserHumData(humInfo));
        }
    }

    /// <summary>
    /// Shows the panel first, then fills it from GameSettings.otherHumData. That field is expected
    /// to hold the reply's data by the time this event fires.
    /// </summary>
    private void OnGetOtherHumData(EventBase eb)
    {
        if (panelOtherHumdata != null)
        {
            panelOtherHumdata.SetActive(true);
        }
        ShowOtherHumDataInfo(GameSettings.otherHumData);
    }
    /// <summary>
    /// Also clears isShowOtherDress, the flag raised by OnGetOtherDressItemsEventCallback, so the
    /// other player's gear is no longer treated as shown.
    /// </summary>
    public void HideOthereHumdataPanel()
    {
        panelOtherHumdata.SetActive(false);
        isShowOtherDress = false;
    }


    /// <summary>
    /// Fills the other player's labels. Defence and magic defence show as min-max ranges; for
    /// example, AC 5 and MaxAc 12 give "防御：5-12". The background is chosen by job and sex. There is
    /// no fallback branch, so an unknown job keeps whatever sprite was there before.
    /// </summary>
    private void ShowOtherHumDataInfo(HumData other)
    {
        lblOtherCharName.text = other.sChrName;
        lblOtherLevel.text = "等级：" + other.ablility.Level;
        lblOtherJob.text = "职业：" + GetJobString((JobTypeEnums)other.btJob, other.ablility, true);
        lblOtherAC.text = "防御：" + other.ablility.AC + "-" + other.ablility.MaxAc;
        lblOtherMC.text = "魔防：" + other.ablility.MAC + "-" + other.ablility.MaxMac;

        if (other.btJob == (int)JobTypeEnums.Warrior)
        {
            if (other.btSex)
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture1;
            }
            else
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture2;
            }
        }
        else if (other.btJob == (int)JobTypeEnums.Wizard)
        {
            if (other.btSex)
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture3;
            }
            else
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture4;
            }
        }
        else if (other.btJob == (int)JobTypeEnums.Taos)
        {
            if (other.btSex)
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture5;
            }
            else
            {
                otherhumBg.GetComponent<Image>().sprite = humBgTexture6;
            }
        }

        // displaying items 
        ShowOtherDress();

    }

    /// <summary>
    /// Second request in the view chain: it asks for the equipment of the player now in
    /// GameSettings.otherHumData by nIdx, leaving the name empty. The reply is handled by
    /// OnGetOtherDressItemsEventCallback.
    /// </summary>
    private void ShowOtherDress()
    {
        if (GameSettings.otherHumData != null)
        {
            HumDataIndex humIndex = new HumDataIndex();
            humIndex.nIdx = GameSettings.otherHumData.nIdx;
            humIndex.sChrName = string.Empty;
            Game.SendMessage(Operations.GetOtherUserDressInfo(humIndex));
        }

    }

    /// <summary>
    /// Raises isShowOtherDress before calling ShowDressItems(true). The flag stays raised until
    /// HideOthereHumdataPanel or HideTopLevel clears it.
    /// </summary>
    private void OnGetOtherDressItemsEventCallback(EventBase eb)
    {
        isShowOtherDress = true;
        ShowDressItems(true);
    }

    #endregion

    #region 天榜
    /// <summary>
    /// Closing the ranking panel also drops isShowOtherDress, matching HideOthereHumdataPanel.
    /// </summary>
    public void HideTopLevel()
    {
        isShowOtherDress = false;
        panelTopLevel.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Toggles store-saving mode and clears the store, shop, sell and character-data flags, so
    /// those interactions do not stay active alongside it.
    /// </summary>
    public void SaveItemInStore()
    {
        isSaveInStore = !isSaveInStore;
        isInstore = false;
        isInshop = false;
        isInSell = false;
        isInhumData = false;
    }

    /// <summary>
    /// Toggles sell mode. On the Windows/macOS players and the Windows editor, the cursor also
    /// swaps between the normal and the store texture. The hotspot Vector2.zero is the texture's
    /// top-left corner.
    /// </summary>
    public void SellItem()
    {
        isInSell = !isInSell;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInSell)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(storeCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }

    /// <summary>
    /// The panel opens at once. The skill list is only requested once humData is loaded, and it is
    /// keyed by GameSettings.humDataIdx.
    /// </summary>
    public void ShowSkillList()
    {
        panelSkill.SetActive(true);
        if (GameSettings.humData != null)
        {
            HumDataIndex humIdxInfo = new HumDataIndex();
            humIdxInfo.nIdx = GameSettings.humDataIdx;
            Game.SendMessage(Operations.GetSkillList(humIdxInfo));
        }
    }

    public void HideSkillList()
    {
        panelSkill.SetActive(false);
    }

    /// <summary>
    /// Rebuilds skill rows from GameSettings.humSkillList, using the same clear-then-instantiate
    /// pattern as the ranking list. Each row gets a name, a level with training progress, an icon
    /// and an in-use toggle.
    /// </summary>
    private void OnGetSkillListEventCallback(EventBase eb)
    {
        Debug.Log("获取技能数据");

        GameObject item = GameObject.Find("PanelSkillItemList");
        foreach (Transform child in item.transform)
        {
            Destroy(child.gameObject);
        }

        if (GameSettings.humSkillList != null)
        {
            foreach (HumMagic data in GameSettings.humSkillList)
            {
                GameObject items = GameObject.Instantiate(skillItemSources);
                items.transform.parent = item.transform;
                RectTransform rectTransform = items.GetComponent<RectTransform>();
                rectTransform.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in items.transform)
                {
                    if (child.gameObject.name == "SkillName")
                    {
                        child.gameObject.GetComponent<Text>().text = "技能：" + data.MagicInfo.MagicName;
                    }
                    if (child.gameObject.name == "SkillLevel")
                    {
                        // The training target is chosen by TrainLevel: 0 uses L1Train, 1 uses
                        // L2Train, 2 uses L3Train, and any other value shows 0. For example, Level
                        // 1, TrainPoint 40, TrainLevel 1 and L2Train 200 give "等级：1 (40/200)".
                        int traningExp = 0;
                        if (data.TrainLevel == 0)
                        {
                            traningExp = data.MagicInfo.L1Train;
                        }
                        else if (data.TrainLevel == 1)
                        {
                            traningExp = data.MagicInfo.L2Train;
                        }
                        else if (data.TrainLevel == 2)
                        {
                            traningExp = data.MagicInfo.L3Train;
                        }
                        child.gameObject.GetComponent<Text>().text = "等级：" + data.Level + " (" + data.TrainPoint + "/" + traningExp + ")";
                    }
                    if (child.gameObject.name == "SkillIcon")
                    {
                        // Icons are looked up as "Magic" plus MagicID in the "Magic" group. On
                        // phone clients the icon is sized to twice its texture, so a 32×32 texture
                        // becomes 64×64.
                        Sprite sprite = GetSpriteResources("Magic" + data.MagicInfo.MagicID, "Magic");
                        if (sprite != null)
                        {
                            child.gameObject.GetComponent<Image>().sprite = sprite;

                            if (AppConst.IsPhoneClient)
                            {
                                child.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.texture.width * 2, sprite.texture.height * 2);
                            }
                        }
                    }
                    if (child.gameObject.name == "Toggle")
                    {
                        // The toggle starts from IsInUse == 1. Its ItemClickCtrl carries the whole
                        // HumMagic object, which skillitemClick_ItemClickEvent casts back.
                        child.gameObject.GetComponent<Toggle>().isOn = data.IsInUse == 1;
                        child.gameObject.AddComponent<ItemClickCtrl>();
                        ItemClickCtrl itemClickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                        itemClickCtrl.sender = data;
                        itemClickCtrl.ItemClickEvent += new ItemClick(skillitemClick_ItemClickEvent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requests the opposite of the captured skill's IsInUse (1 becomes 0, anything else becomes
    /// 1). The local skill list is left untouched, so the captured object keeps its old state until
    /// the list is rebuilt.
    /// </summary>
    private void skillitemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            HumMagic skill = sender as HumMagic;
            if (skill != null)
            {
                HumMagicIndex humInfo = new HumMagicIndex();
                humInfo.HumIdx = skill.HumIdx;
                humInfo.MagicID = skill.MagicID;
                if (skill.IsInUse == 1)
                {
                    humInfo.IsInUse = 0;
                }
                else
                {
                    humInfo.IsInUse = 1;
                }
                Game.SendMessage(Operations.UseSkill(humInfo));
            }
        }
    }

    /// <summary>
    /// Second on/off path, used by numbered toggles named "Toggle" plus idx. idx is 1-based, so "3"
    /// maps to list position 2 and to the object "Toggle3". Unlike the click handler, this path
    /// also writes the new IsInUse into GameSettings.humSkillList before sending. Convert.ToInt32
    /// throws on non-numeric text.
    /// </summary>
    public void OnSkillCheck(string idx)
    {
        if (GameSettings.humSkillList != null)
        {
            int currentidx = System.Convert.ToInt32(idx) - 1;
            Toggle toggle = GameObject.Find("Toggle" + idx).GetComponent<Toggle>();
            if (toggle != null)
            {
                HumMagicIndex humInfo = new HumMagicIndex();
                humInfo.HumIdx = GameSettings.humSkillList[currentidx].HumIdx;
                humInfo.MagicID = GameSettings.humSkillList[currentidx].MagicID;
                if (toggle.isOn)
                {
                    GameSettings.humSkillList[currentidx].IsInUse = 1;
                    humInfo.IsInUse = 1;
                }
                else
                {
                    GameSettings.humSkillList[currentidx].IsInUse = 0;
                    humInfo.IsInUse = 0;
                }
                Game.SendMessage(Operations.UseSkill(humInfo));
            }
        }
    }

    #region 竞技场
    /// <summary>
    /// Opens the arena panel and requests the arena ranking only when humData is loaded.
    /// </summary>
    public void ShowJJCList()
    {
        panelJJCList.SetActive(true);
        if (GameSettings.humData != null)
        {
            Game.SendMessage(Operations.GetTopJJCHumData());
        }
    }

    public void HideJJCList()
    {
        panelJJCList.SetActive(false);
    }

    /// <summary>
    /// Builds arena rows like the ranking list, but returns early if the container is missing. Rows
    /// show honor points (nPKPoint) instead of the level. Both lists read
    /// GameSettings.topLevelHumData, so each one shows whatever that field held when its event
    /// arrived.
    /// </summary>
    private void OnGetJJCListEventCallback(EventBase eb)
    {
        Debug.Log("获取竞技场数据");

        GameObject item = GameObject.Find("PanelJJCItemList");
        if (item == null)
        {
            return;
        }

        foreach (Transform child in item.transform)
        {
            Destroy(child.gameObject);
        }

        if (GameSettings.topLevelHumData != null)
        {
            foreach (HumData data in GameSettings.topLevelHumData)
            {
                GameObject items = GameObject.Instantiate(JJCItemSources);
                items.transform.parent = item.transform;
                RectTransform rectTransform = items.GetComponent<RectTransform>();
                rectTransform.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in items.transform)
                {
                    if (child.gameObject.name == "HumName")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + data.sChrName;
                    }
                    if (child.gameObject.name == "HumPKPoint")
                    {
                        child.gameObject.GetComponent<Text>().text = "荣誉值：" + data.nPKPoint;
                    }
                    if (child.gameObject.name == "HeadIcon")
                    {
                        Sprite texture = null;
                        JobTypeEnums job = (JobTypeEnums)data.btJob;
                        if (job == JobTypeEnums.Warrior)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture1;
                            }
                            else
                            {
                                texture = headTexture2;
                            }
                        }
                        else if (job == JobTypeEnums.Wizard)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture3;
                            }
                            else
                            {
                                texture = headTexture4;
                            }
                        }
                        else if (job == JobTypeEnums.Taos)
                        {
                            if (data.btSex)
                            {
                                texture = headTexture5;
                            }
                            else
                            {
                                texture = headTexture6;
                            }
                        }
                        else
                        {
                            texture = headTexture1;
                        }
                        child.gameObject.GetComponent<Image>().sprite = texture;
                    }
                    // The prefab's button label is kept here. A click goes to
                    // jjcitemClick_ItemClickEvent to start a fight rather than a profile view.
                    if (child.gameObject.name == "btnPK")
                    {
                        if (data.sChrName == GameSettings.sCharName)
                        {
                            child.gameObject.SetActive(false);
                        }
                        else
                        {
                            child.gameObject.SetActive(true);
                            child.gameObject.AddComponent<ItemClickCtrl>();
                            ItemClickCtrl itemClickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                            itemClickCtrl.sender = data.sChrName;
                            itemClickCtrl.ItemClickEvent += new ItemClick(jjcitemClick_ItemClickEvent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A fight is allowed while JjcFightCount is below 10. For example, 9 sends the request and 10
    /// appends the "used up" notice. The request pairs the player's own name with the clicked name,
    /// then hides PanelJJCList. GameObject.Find only finds it while it is active.
    /// </summary>
    private void jjcitemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (GameSettings.humData.JjcFightCount < 10)
        {
            if (sender != null)
            {
                string humName = sender.ToString();
                HumFightHum fightInfo = new HumFightHum();
                fightInfo.HumName = GameSettings.sCharName;
                fightInfo.OtherHumName = humName;
                Game.SendMessage(Operations.FightWithHum(fightInfo));

                GameObject panel = GameObject.Find("PanelJJCList");
                if (panel != null)
                {
                    panel.SetActive(false);
                }
            }
        }
        else
        {
            lblBroadCastMessage.text += "今日竞技场次数已经用完\n";
        }
    }

    #region 广播
    private void OnOnGetBroadCastMassageCallback(EventBase eb)
    {
        if (!eb.eventValue.ToString().Contains(GameSettings.sCharName) && !eb.eventValue.ToString().Contains("竞技场"))
        {
            int fightCount = (int)GameSettings.humData.TotalFightCount;
            if (fightCount < 0)
            {
                fightCount = 0;
            }
            if (lblBroadCastMessage != null)
            {
                string[] strs = { "\n" };
                string[] lines = lblBroadCastMessage.text.Split(strs, System.StringSplitOptions.RemoveEmptyEntries);
                if (lines.Length >= 4)
                {
                    lblBroadCastMessage.text = string.Empty;
                }

                lblBroadCastMessage.text += eb.eventValue.ToString() + "\n";
            }
        }
    }
    #endregion




    #endregion

    #region 系统消息

    /// <summary>
    /// Only sends the request; the system message text is filled by whichever callback handles the
    /// reply.
    /// </summary>
    private void ShowSystemMessage()
    {
        // get system message
        Game.SendMessage(Operations.GetSystemMassage());
    }

    #endregion

    #region 挖矿
    /// <summary>
    /// Switches to the mining panel by hiding every other main panel, clearing the mining text, and
    /// resetting the forge preview image to the default item sprite.
    /// </summary>
    public void ShowMineral()
    {
        // window switch
        lblDigMineral.text = string.Empty;
        panelHumData.SetActive(false);
        panelFight.SetActive(false);
        PackagePanel.SetActive(false);
        storeUI.SetActive(false);
        shopUI.SetActive(false);
        panelScenes.SetActive(false);
        panelSkill.SetActive(false);
        panelTopLevel.SetActive(false);
        panelMineral.SetActive(true);
        panelItemDesc.SetActive(false);

        GameObject makeItemImage = GameObject.Find("imgMakeItem");
        makeItemImage.GetComponent<Image>().sprite = defaultItemTexture;
    }

    public void HideMineral()
    {
        panelMineral.SetActive(false);
    }
    /// <summary>
    /// Ends any fight first, because fighting and mining are not run together here. It then lowers
    /// isDigEnd so the coroutine keeps looping, and sends the first dig request.
    /// </summary>
    public void BeginDigMineral()
    {
        EndFight();
        isDigEnd = false;
        DigMineral();
    }

    /// <summary>
    /// Setting isDigEnd and stopping the coroutine both matter. The stop cancels a pending wait,
    /// and the flag stops a coroutine already past its waits from sending another request.
    /// </summary>
    public void EndDigMineral()
    {
        lblDigMineral.text = string.Empty;
        lblSystemMessage.text = string.Empty;
        lblMessage.text = string.Empty;
        isDigEnd = true;

        if (digMineralMessage != null)
        {
            StopCoroutine(digMineralMessage);
        }
    }

    /// <summary>
    /// One dig request keyed by humData.nIdx. Each reply re-enters the loop through
    /// OnGetMineralEventCallback.
    /// </summary>
    private void DigMineral()
    {
        HumDataIndex humData = new HumDataIndex();
        humData.nIdx = GameSettings.humData.nIdx;
        Game.SendMessage(Operations.DigMineral(humData));
        lblMessage.text = "你正在挖矿中......";
        lblDigMineral.text = "开始挖矿......";
    }

    /// <summary>
    /// Stores the mined Items in the mineral field for the coroutine. Any running message coroutine
    /// is stopped before a new one starts, so only one dig loop is alive.
    /// </summary>
    private void OnGetMineralEventCallback(EventBase eb)
    {
        mineral = eb.eventValue as Items;
        if (digMineralMessage != null)
        {
            StopCoroutine(digMineralMessage);
        }
        digMineralMessage = ShowDigMineralMessage();
        StartCoroutine(digMineralMessage);
    }

    /// <summary>
    /// Each cycle shows the find for 3 seconds, then shows "开始挖矿" for 5 seconds, then sends the
    /// next dig request unless digging has ended. That gives about 8 seconds plus a server
    /// round-trip per cycle. It replaces lblBroadCastMessage outright instead of appending.
    /// </summary>
    IEnumerator ShowDigMineralMessage()
    {
        if (mineral != null)
        {
            lblDigMineral.text = "你挖到了" + mineral.Name;
            lblBroadCastMessage.text = "你挖到了" + mineral.Name;
        }


        yield return new WaitForSeconds(3);
        lblDigMineral.text = "开始挖矿......";
        lblBroadCastMessage.text = "开始挖矿......";
        yield return new WaitForSeconds(5);
        if (!isDigEnd)
        {
            DigMineral();
        }
    }

    #endregion

    /// <summary>
    /// The forging target is the first dressed item with StoreWhere 8. The cost grows with
    /// MakeCount: gold must be at least 100000 × (MakeCount + 1), so MakeCount 2 needs 300000. The
    /// package must also hold something. Only then is the confirm dialog opened, with mode 2.
    /// </summary>
    public void MakeItem()
    {
        GameObject makeItemImage = GameObject.Find("imgMakeItem");

        bool isMakeItem = false;
        HumItems makeItemData = null;

        // isInMakeItem
        foreach (HumItems itemData in GameSettings.humDressList)
        {
            if (itemData.StoreWhere == 8)
            {
                makeItemData = itemData;
                isMakeItem = true;
                break;
            }
        }
        if (isMakeItem)
        {
            makeItemImage.GetComponent<Image>().sprite = GetSpriteResources(string.Empty + makeItemData.Items.Source, "Items");

            if (GameSettings.humData.nGold < 100000 * (makeItemData.MakeCount + 1))
            {
                lblDigMineral.text = "你的金币不足";
            }
            else if (GameSettings.humPackageList == null || GameSettings.humPackageList.Count == 0)
            {
                lblDigMineral.text = "请在背包里放上材料（黑铁和首饰）";
            }
            else if (makeItemData != null)
            {
                ShowConfirmFrm(makeItemData, "你确认要锻造该物品？", 2);
            }
        }
        else
        {
            lblDigMineral.text = "请在主手上拿上要锻造的武器";
        }
    }

    /// <summary>
    /// A returned HumIdx of -1 marks a broken weapon. Any other value counts as success and
    /// triggers a fresh dress-info request, so the equipped list shows the forged item.
    /// </summary>
    private void OnGetMakeItemResultEventCallback(EventBase eb)
    {

        HumItems makeResult = eb.eventValue as HumItems;
        if (makeResult != null)
        {
            if (makeResult.HumIdx == -1)
            {
                lblDigMineral.text = "少侠，很遗憾，你的武器破碎了，请下次再来。";
            }
            else
            {
                lblDigMineral.text = "少侠，你的武器已经锻造完毕，请收下。";
                HumDataIndex humIdx = new HumDataIndex();
                humIdx.nIdx = GameSettings.humData.nIdx;
                Game.SendMessage(Operations.GetUserDressInfo(humIdx));
            }
        }
    }

    #region 挂机

    /// <summary>
    /// With no fights left, it only shows a notice. Otherwise it sends the character name, the
    /// local time, and the current MapIndex for offline fighting, then quits. Application.Quit has
    /// no effect in the editor.
    /// </summary>
    public void AutoFight()
    {
        if (GameSettings.humData.TotalFightCount <= 0)
        {
            lblSettingsMessage.text = "今天战斗次数用完，请晚上12点后再离线挂机！";
        }
        else
        {
            AutoFight autoFight = new AutoFight();
            autoFight.sChrName = GameSettings.sCharName;
            autoFight.OffLineTime = DateTime.Now;
            autoFight.MapCode = MapIndex;
            Game.SendMessage(Operations.AutoFight(autoFight));

            Application.Quit();
        }
    }

    #endregion

    public void ShowHelp()
    {
        Application.OpenURL("http://game.example/Help.html");
    }

    public void HideHelp()
    {
        panelHelp.SetActive(false);
    }

    /// <summary>
    /// When fights remain, AutoFight already calls Quit. When none remain, AutoFight only sets the
    /// notice, and the Quit here closes the application anyway.
    /// </summary>
    public void ExitGame()
    {
        AutoFight();
        Application.Quit();
    }

    /// <summary>
    /// Builds a comma list of quality codes from the checkboxes: white 0, blue 1, yellow 2, book
    /// -4. White plus book gives "0,-4", and no boxes gives "-1". The list travels in the sChrName
    /// field of HumDataIndex.
    /// </summary>
    public void AutoSellItem()
    {
        string autoSell = string.Empty;
        if (checkcWhite.isOn)
        {
            autoSell += "0,";
        }
        if (checkcBlue.isOn)
        {
            autoSell += "1,";
        }
        if (checkcYellow.isOn)
        {
            autoSell += "2,";
        }
        if (checkcBook.isOn)
        {
            autoSell += "-4,";
        }
        autoSell = autoSell.TrimEnd(new char[] { ',' });
        if (autoSell.Length == 0)
        {
            autoSell = "-1";
        }


        HumDataIndex humInfo = new HumDataIndex();
        humInfo.nIdx = GameSettings.humDataIdx;
        humInfo.sChrName = autoSell;

        Game.SendMessage(Operations.AutoSellItems(humInfo));
    }

    #region VIP
    public void ShowVipPanel()
    {
        Application.OpenURL("http://game.example/Vip.html");
    }

    public void BuyVip()
    {
        Application.OpenURL("http://pay.example/vip.html");
    }

    public void CloseVipPanel()
    {
        panelVip.SetActive(false);
    }

    /// <summary>
    /// Maps a total to a level by thresholds 10, 30, 50, 70, 100, 200, 500, 1000 and 2000. Below 10
    /// gives 0, and 2000 or more gives 9. For example, 150 gives 5.
    /// </summary>
    private int GetVipLevel(int vipMoney)
    {
        if (vipMoney < 10)
        {
            return 0;
        }
        else if (vipMoney < 30)
        {
            return 1;
        }
        else if (vipMoney < 50)
        {
            return 2;
        }
        else if (vipMoney < 70)
        {
            return 3;
        }
        else if (vipMoney < 100)
        {
            return 4;
        }
        else if (vipMoney < 200)
        {
            return 5;
        }
        else if (vipMoney < 500)
        {
            return 6;
        }
        else if (vipMoney < 1000)
        {
            return 7;
        }
        else if (vipMoney < 2000)
        {
            return 8;
        }
        else
        {
            return 9;
        }
    }

    /// <summary>
    /// Returns the threshold that the next level starts at, using the same boundaries as
    /// GetVipLevel. Levels 8 and above all return 2000. For example, 150 gives level 5, and level 5
    /// gives 200.
    /// </summary>
    private int GetNextVipNum(int vipLevel)
    {
        switch (vipLevel)
        {
            case 0:
                return 10;
            case 1:
                return 30;
            case 2:
                return 50;
            case 3:
                return 70;
            case 4:
                return 100;
            case 5:
                return 200;
            case 6:
                return 500;
            case 7:
                return 1000;
            case 8:
                return 2000;
            default:
                return 2000;
        }
    }
    #endregion

    #region 充值卡
    public void ShowCDK()
    {
        panelCDK.SetActive(true);
    }

    public void HideCDK()
    {
        panelCDK.SetActive(false);
    }

    /// <summary>
    /// Sends the trimmed code and password with the character name. The reply comes back as a bool
    /// in OnGetCDKResult.
    /// </summary>
    public void GetCDKGift()
    {
        CDK cdk = new CDK();
        cdk.cdk = txtCDK.text.Trim();
        cdk.PWD = txtPWD.text.Trim();
        cdk.sCharName = GameSettings.humData.sChrName;
        Game.SendMessage(Operations.CheckCDK(cdk));
    }

    /// <summary>
    /// eventValue is unboxed as bool, so any other payload throws. true refreshes character data;
    /// every false shows the "already used" text.
    /// </summary>
    private void OnGetCDKResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;
        if (result)
        {
            lblCDKResult.text = "礼包领取成功！";
            FreshHumData();
        }
        else
        {
            lblCDKResult.text = "充值卡已经使用过了！";
        }
    }

    /// <summary>
    /// A Userid of 0 is ignored, so the previously stored GameSettings.User stays in place.
    /// </summary>
    private void OnGetUserDataResult(EventBase eb)
    {
        Users user = (Users)eb.eventValue;
        if (user.Userid != 0)
        {
            GameSettings.User = user;
        }
    }
    #endregion

    /// <summary>
    /// The character index is left-padded to at least four digits for the link, so 7 becomes
    /// "0007", while 12345 stays unchanged.
    /// </summary>
    public void Tuijian()
    {
        string idx = GameSettings.humData.nIdx.ToString().PadLeft(4, '0');
        Application.OpenURL("http://game.example/tuijian.html?id=" + idx);
    }

    #region 寄售
    /// <summary>
    /// Resets paging to the first page, clears the other interaction flags, and sets SaleType to -1
    /// before any category is picked. It then requests the listing count and builds the category
    /// buttons.
    /// </summary>
    public void ShowPanelSale()
    {
        AppConst.PageIndex = 0;
        panelSale.SetActive(true);
        isInSell = false;
        isInPackage = false;
        isInhumData = false;
        isInshop = false;
        isInstore = false;
        AppConst.SaleType = -1;
        isInSale = true;
        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
        AddSaleButtonTools();
    }

    /// <summary>
    /// Creates the "Sale" object under "PanelSaleList" through the PanelManager on GameLogic. Each
    /// of its five category buttons sets SaleType 1 to 5, resets the page to 0, and requests the
    /// listing count again. FindChild is the older name of Transform.Find.
    /// </summary>
    private void AddSaleButtonTools()
    {
        PanelManager panel = GameObject.Find("GameLogic").GetComponent<PanelManager>();

        if (panel != null)
        {
            GameObject saleItems = panel.CreateGameObjectOnParent("Sale", "PanelSaleList");
            if (saleItems != null)
            {
                Debug.Log("Create:" + saleItems);
                Button weaponType = saleItems.transform.FindChild("btnWeaponType").gameObject.GetComponent<Button>();
                if (weaponType != null)
                {
                    weaponType.onClick.AddListener(() =>
                    {
                        AppConst.SaleType = 1;
                        AppConst.PageIndex = 0;
                        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                    });
                }

                Button jewelryType = saleItems.transform.FindChild("btnshoushiType").gameObject.GetComponent<Button>();
                if (jewelryType != null)
                {
                    jewelryType.onClick.AddListener(() =>
                    {
                        AppConst.SaleType = 2;
                        AppConst.PageIndex = 0;
                        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                    });
                }

                Button amourType = saleItems.transform.FindChild("btnfangjuType").gameObject.GetComponent<Button>();
                if (amourType != null)
                {
                    amourType.onClick.AddListener(() =>
                    {
                        AppConst.SaleType = 3;
                        AppConst.PageIndex = 0;
                        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                    });
                }

                Button materialType = saleItems.transform.FindChild("btncailiaoType").gameObject.GetComponent<Button>();
                if (materialType != null)
                {
                    materialType.onClick.AddListener(() =>
                    {
                        AppConst.SaleType = 4;
                        AppConst.PageIndex = 0;
                        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                    });
                }

                Button otherType = saleItems.transform.FindChild("btnotherType").gameObject.GetComponent<Button>();
                if (otherType != null)
                {
                    otherType.onClick.AddListener(() =>
                    {
                        AppConst.SaleType = 5;
                        AppConst.PageIndex = 0;
                        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                    });
                }
            }
        }
    }

    /// <summary>
    /// Hides the panel and lowers isInSale.
    /// </summary>
    public void ClosePanelSale()
    {
        panelSale.SetActive(false);
        isInSale = false;
    }
    #endregion
}
