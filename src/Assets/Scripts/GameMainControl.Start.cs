/*
 * Holds the main game screen's state and starts it up. The interface fields, combat figures and
 * panel flags live here and are shared by the other parts of the partial class. On Start it first
 * looks up the scene objects. It then subscribes a handler to each in-game event name that Game
 * dispatches for server answers and pushes. Finally it calls GetAutoFightResult, FreshHumData and
 * ShowSystemMessage. The handlers can run in any later frame, because Game raises them from inside
 * its own Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Components.Entities;
using SimpleFramework.Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面的字段和启动：寻找界面物体，注册事件，获取角色、离线挂机结果和系统消息
/// </summary>
public partial class GameMainControl : MonoBehaviour
{
    //预设
    public GameObject JJCItemSources, skillItemSources, saleItemSources, gridItemSources, Grid;

    private ResourceManager resourceManager;
    private Type itemClickCtrl;

    private Text lblCharName, lblHumCharName, lblLevel, lblAC, lblDC, lblMC, lblSC, lblJob, lblVip, lblCDKResult;
    private Text lblHumLife, lblHumMp, lblMonsterLife, lblMonsterMp, lblMonsterName, lblPetLife, lblPetName;
    private Text lblTotalFightSeconds, lblDiamondNum, lblGoldNum, lblExp;
    private Text lblOtherCharName, lblOtherLevel, lblOtherAC, lblOtherDC, lblOtherMC, lblOtherSC, lblOtherJob;
    private Text lblMineralMessage, lblMessage, lblSystemMessage, lblTopLevelMessage, lblDigMineral;
    private Text lblSettingsMessage, lblBroadCastMessage, lblItemAlertMessage;

    private GameObject ConfirmFrm, packageUI, PackagePanel, storeUI, shopUI, panelSkill, btnStartFight, btnEndFight;
    private GameObject placeHolderText, btnPlaceHolderText, panelTopLevel, panelJJCList, panelMineral, btnStartDig, btnEndDig;
    private GameObject humBg, otherhumBg, panelHelp, panelOtherHumdata, panelVip, panelCDK, panelSale, panelCity;
    private GameObject panelPutItemInSale, panelChangeLuckItem, panelPowerEquipItem, btnLast, btnNext;
    private GameObject panelHumData, panelFight, panelScenes, panelItemDesc;

    private Toggle checkWhite, checkBlue, checkYellow, checkBook, checkcWhite, checkcBlue, checkcYellow, checkcBook;
    private Slider SliderhumHp, SlidermonsterHp, SliderhumExp, SliderHumMp, SliderMonsterMp, SliderPetHp;
    private Scrollbar fightMessageSB;
    private InputField txtCDK, txtPWD, txtItemInSaleNum, txtItemInSalePrice;
    private Image imgDC, imgMC, imgSC, imgHP, imgMP, imgDouble;

    private Sprite selectTexture, noSelectTexture, itemGridTexture, defaultItemTexture, whiteDressTexture, whiteTexture;
    private Sprite dressGridTexture, itemMaskTexture, yellowDressTexture, blueDressTexture, redDressTexture;
    private Sprite yellowTexture, blueTexture, redTexture;
    private Sprite humBgTexture1, humBgTexture2, humBgTexture3, humBgTexture4, humBgTexture5, humBgTexture6;
    private Sprite headTexture1, headTexture2, headTexture3, headTexture4, headTexture5, headTexture6;
    private Texture2D cursorTexture, storeCursorTexture, saleCursorTexture, changeLuckCursorTexture, powerEquipCursorTexture;

    //战斗
    private Queue<List<FightMessage>> fightListQueque = new Queue<List<FightMessage>>();
    private float humLife, humMaxHp, HumMp, humMaxMp;
    private float MonsterLife, MonsterHp, MonsterMp, MonsterMaxMp;
    private float PetLife, PetHp, PetMp;
    private string monsterName = string.Empty;
    private int totalFightSeconds, messageLength, humExpValue, maxExp;
    private bool isGetPetHP, isFightEnd, isInTower, isDigEnd;
    private int MapIndex = 1;
    private int TowerId = 1;
    private Items mineral;
    private IEnumerator digMineralMessage;
    /// <summary>
    /// Starts at the Environment.TickCount value taken when the component is constructed. It is in
    /// milliseconds, the same unit as SendIntervalMs. TickCount wraps to a negative number after
    /// about 24.9 days of system uptime.
    /// </summary>
    private int NextSendTickCount = Environment.TickCount;
    private int SendIntervalMs = 100;

    //界面状态
    private bool isShowOtherDress, isSaveInStore, isInSell, isInstore, isInshop, isInhumData, isInPackage, isInSale;
    private bool isDressIng, isShowTip, isInChangeLuck, isInPowerEquip;
    private int GridNumCount = 40;
    private int operationType;
    private HumItems temHumItems;
    private Sale temSale;
    private int SaleTotalCount;
    /// <summary>
    /// DateTime.MinValue lies before any real time, so until these are set, any span measured from
    /// them is very large.
    /// </summary>
    private DateTime lastUseItemTime = DateTime.MinValue;
    private DateTime lastSpeakTime = DateTime.MinValue;

    /// <summary>
    /// Unity calls this once, before the component's first Update.
    /// </summary>
    void Start()
    {
        // Runs before any listener is registered and before the three calls at the end. Handlers
        // may fire in any later frame once Game services its peer, so the looked-up objects must
        // already be in place.
        FindGameObject();

        // Each name must match, character for character, the string Game passes to Dispatch. This
        // includes spellings such as "Sucess", "Massage" and the doubled "OnOn" further down. Game
        // stores most results in GameSettings before dispatching, so a handler can read either the
        // argument or GameSettings.
        EventDispatcher.Instance().RegistEventListener("OnGetHumDataEventCallback", OnGetHumDataEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetOtherHumData", OnGetOtherHumData);
        EventDispatcher.Instance().RegistEventListener("OnGetOtherDressItemsEventCallback", OnGetOtherDressItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetPackageItemsEventCallback", OnGetPackageItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetDressItemsEventCallback", OnGetDressItemsEventCallback);
        // Game sends this one name for the answers to six item operations (use, dress, undress,
        // sell, buy, auto-sell). That list is not kept in GameSettings, so it arrives only as the
        // argument.
        EventDispatcher.Instance().RegistEventListener("OnGetPackageAndDressItemsEventCallback", OnGetPackageAndDressItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetStoreItemsEventCallback", OnGetStoreItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetShopItemsEventCallback", OnGetShopItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetSkillListEventCallback", OnGetSkillListEventCallback);
        // Both this ranking and the JJC list below are written into the same
        // GameSettings.topLevelHumData, so that field holds whichever answered last.
        EventDispatcher.Instance().RegistEventListener("OnGetTopHumDataEventCallback", OnGetTopHumDataEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetJJCListEventCallback", OnGetJJCListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMonsterInMapEventCallback", OnGetMonsterInMapEventCallback);
        // Game picks between these two on the fight list it decoded. A non-empty list goes to
        // OnGetFightMessageEventCallback, an empty one to OnGetContinueFightEventCallback.
        EventDispatcher.Instance().RegistEventListener("OnGetFightMessageEventCallback", OnGetFightMessageEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetContinueFightEventCallback", OnGetContinueFightEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMineralEventCallback", OnGetMineralEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeItemResultEventCallback", OnGetMakeItemResultEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeFlyResult", OnGetMakeFlyResult);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeBookResult", OnGetMakeBookResult);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeEquipResult", OnGetMakeEquipResult);
        EventDispatcher.Instance().RegistEventListener("OnChangeLuckResult", OnChangeLuckResult);
        EventDispatcher.Instance().RegistEventListener("OnPowerEquipItemResult", OnPowerEquipItemResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSignResult", OnGetSignResult);
        // The CheckCDK reply itself arrives here. The account the server pushes after a charge
        // arrives separately, through the CheckCDK event, as OnGetUserDataResult.
        EventDispatcher.Instance().RegistEventListener("OnGetCDKResult", OnGetCDKResult);
        EventDispatcher.Instance().RegistEventListener("OnGetUserDataResult", OnGetUserDataResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSaleListCountResult", OnGetSaleListCountResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSaleListResult", OnGetSaleListResult);
        EventDispatcher.Instance().RegistEventListener("OnGetAutoFightResultEventCallback", OnGetAutoFightResultEventCallback);
        // One handler receives both the SpeakBroadCast push event and the reply to
        // GetSystemMassage.
        EventDispatcher.Instance().RegistEventListener("OnOnGetBroadCastMassageCallback", OnOnGetBroadCastMassageCallback);

        // Placed after every registration, so the handlers are in place before these calls run.
        GetAutoFightResult();
        FreshHumData();
        ShowSystemMessage();
    }
}
