/*
 * Binds the scene's UI to GameMainControl at startup. FindGameObject looks up labels, sliders,
 * toggles, input fields and panels by name with GameObject.Find and stores them in the class's
 * fields. It loads sprite and cursor textures from Resources and attaches click listeners that
 * send each button to another GameMainControl method. A few buttons and the chat box are created
 * at runtime through the PanelManager on the GameLogic object and placed at fixed local positions.
 * Most steps branch on AppConst.IsPhoneClient, which picks different object names, sprite paths
 * and layout offsets. GameObject.Find only sees active objects, so every lookup happens first and
 * the panels are deactivated only at the very end.
 */
using UnityEngine;

using SimpleFramework.Manager;
using SimpleFramework;
using UnityEngine.UI;

//management all gui form component
public partial class GameMainControl : MonoBehaviour {

    //all of formObject pointer
    private void FindGameObject() {

        // The GameLogic object must exist and be active in the scene. Otherwise GameObject.Find
        // returns null and the chained GetComponent call throws before any UI is bound.
        resourceManager = GameObject.Find("GameLogic").GetComponent<ResourceManager>();

        // Initialize runs only when a ResourceManager component is attached to GameLogic. Without
        // one, resourceManager stays null and the rest of the method still runs.
        if (resourceManager != null)
        {
           resourceManager.Initialize();
        }

        //找到服装
        for (int i = 1; i <= 14; i++)
        {
            // The loop walks the paired slots Dress1..Dress14 and OtherDress1..OtherDress14 and
            // moves each pair vertically by an offset chosen from its index. A slot is skipped
            // when its Dress object is not found.
            int idx = i;
            GameObject humDress = GameObject.Find("Dress" + idx);
            GameObject otherHumDress = GameObject.Find("OtherDress" + idx);
            // Only the Dress object is tested. Whenever Dress{idx} exists, OtherDress{idx} must
            // also exist, because its RectTransform is read without a check.
            if (humDress != null)
            {
                RectTransform humDressRect = humDress.GetComponent<RectTransform>();
                RectTransform otherHumDressRect = otherHumDress.GetComponent<RectTransform>();
                // Indexes 9, 11 and 12 move up by 25 units and every other index moves down. Each
                // offset is added to the current localPosition, so every call of this method
                // shifts the slots again. z is always forced to 0.
                if (idx!=11&& idx != 12 && idx!=9)
                {
                    // Indexes 2 and 10 drop 50 units on both sides. For example, a Dress2 at y =
                    // 40 ends at y = -10.
                    if (idx == 2 || idx==10)
                    {
                        humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y - 50, 0);
                        otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y - 50, 0);
                    }
                    else if (idx == 3|| idx == 5)
                    {
                        // Indexes 3 and 5 drop 70 units, so y = 0 becomes y = -70 for both the own
                        // and the other slot.
                        humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y - 70, 0);
                        otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y - 70, 0);
                    }
                    else if (idx == 6|| idx == 7)
                    {
                        // Indexes 6 and 7 drop 90 units on both sides.
                        humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y - 90, 0);
                        otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y - 90, 0);
                    }
                    else if (idx == 8||idx==13)
                    {
                        // For indexes 8 and 13 the sides differ: the Dress slot drops 100 while
                        // the OtherDress slot drops 110. Two slots that start level end 10 units
                        // apart.
                        humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y - 100, 0);
                        otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y - 110, 0);
                    }
                    else
                    {
                        // Only indexes 1, 4 and 14 reach this branch, and they drop 135 units on
                        // both sides. For example, y = 100 becomes y = -35.
                        humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y - 135, 0);
                        otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y - 135, 0);
                    }
                }
                else
                {
                    // Indexes 9, 11 and 12 rise by 25 units. For example, y = -30 becomes y = -5.
                    humDressRect.localPosition = new Vector3(humDressRect.localPosition.x, humDressRect.localPosition.y + 25, 0);
                    otherHumDressRect.localPosition = new Vector3(otherHumDressRect.localPosition.x, otherHumDressRect.localPosition.y + 25, 0);
                }
            }
        }

        // Stores the ItemClickCtrl type once so the AddComponent calls below can attach that
        // component to toolbar buttons by Type.
        itemClickCtrl = typeof(ItemClickCtrl);
        // Each label lookup here chains GetComponent<Text>() directly. Every named object must
        // therefore be present, active and carry a Text, or a NullReferenceException stops all
        // binding that follows.
        lblCharName = GameObject.Find("lblCharName").GetComponent<Text>();
        // lblHumCharName is bound only on the phone client. On desktop this lookup is skipped and
        // the field is not assigned.
        if (AppConst.IsPhoneClient)
        {
            lblHumCharName = GameObject.Find("lblHumCharName").GetComponent<Text>();
        }
        lblLevel = GameObject.Find("lblLevel").GetComponent<Text>();
        lblAC = GameObject.Find("lblAC").GetComponent<Text>();
        lblDC = GameObject.Find("lblDC").GetComponent<Text>();
        lblHumLife = GameObject.Find("lblHumLife").GetComponent<Text>();
        lblHumMp = GameObject.Find("lblHumMp").GetComponent<Text>();
        lblMonsterLife = GameObject.Find("lblMonsterLife").GetComponent<Text>();
        lblPetLife = GameObject.Find("lblPetLife").GetComponent<Text>();
        lblPetName = GameObject.Find("lblPetName").GetComponent<Text>();
        lblMonsterMp = GameObject.Find("lblMonsterMp").GetComponent<Text>();
        lblMonsterName = GameObject.Find("lblMonsterCharName").GetComponent<Text>();
        
        lblMC = GameObject.Find("lblMC").GetComponent<Text>();
        lblSC = GameObject.Find("lblSC").GetComponent<Text>();
        
        lblJob = GameObject.Find("lblJob").GetComponent<Text>();
        lblVip = GameObject.Find("lblVip").GetComponent<Text>();
        // The field lblCDKResult is bound to a scene object named txtCKDMessage. This string must
        // match the scene exactly, not the field name.
        lblCDKResult = GameObject.Find("txtCKDMessage").GetComponent<Text>();
        lblTotalFightSeconds = GameObject.Find("lblTotalFightSeconds").GetComponent<Text>();
        // On phone, the fight timer label is widened to the screen width minus 50, given a height
        // of 60 and moved 250 units down. With Screen.width = 1080 its sizeDelta becomes (1030,
        // 60).
        if (AppConst.IsPhoneClient)
        {
            RectTransform rect = GameObject.Find("lblTotalFightSeconds").GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width - 50, 60);
            rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y - 250, 0);
        }
        lblDiamondNum = GameObject.Find("lblDiamondNum").GetComponent<Text>();
        lblOtherCharName = GameObject.Find("lblOtherCharName").GetComponent<Text>();
        lblOtherLevel = GameObject.Find("lblOtherLevel").GetComponent<Text>();
        lblOtherAC = GameObject.Find("lblOtherAC").GetComponent<Text>();
        lblOtherDC = GameObject.Find("lblOtherDC").GetComponent<Text>();
        lblOtherMC = GameObject.Find("lblOtherMC").GetComponent<Text>();
        lblOtherSC = GameObject.Find("lblOtherSC").GetComponent<Text>();
        lblOtherJob = GameObject.Find("lblOtherJob").GetComponent<Text>();
        
        // The Text on lblMineralMessage is bound again to lblDigMineral below, so both fields
        // refer to the same component.
        lblMineralMessage = GameObject.Find("lblMineralMessage").GetComponent<Text>();
        
        // Three fields read objects with different names: lblMessage uses lblFightMessage, and
        // lblTopLevelMessage uses lblTopMessage.
        lblMessage = GameObject.Find("lblFightMessage").GetComponent<Text>();
        lblSystemMessage = GameObject.Find("lblSystemMessage").GetComponent<Text>();
        lblTopLevelMessage = GameObject.Find("lblTopMessage").GetComponent<Text>();

        lblGoldNum = GameObject.Find("lblGoldNum").GetComponent<Text>();
        lblExp = GameObject.Find("lblHumExp").GetComponent<Text>();

        // This reads the same scene object as lblMineralMessage above, so both fields hold the
        // same Text component.
        lblDigMineral = GameObject.Find("lblMineralMessage").GetComponent<Text>();
        lblSettingsMessage = GameObject.Find("lblSettingsMessage").GetComponent<Text>();
        lblBroadCastMessage = GameObject.Find("lblBroadCastMessage").GetComponent<Text>();
        if (AppConst.IsPhoneClient)
        {
            // The item alert label exists only in the phone layout and is looked up only there.
            lblItemAlertMessage = GameObject.Find("lblItemAlertMessage").GetComponent<Text>();
        }
        // From here, panels and some buttons are stored as plain GameObjects without GetComponent.
        // A missing one leaves its field null instead of throwing here, but the SetActive calls at
        // the end still need every panel they touch.
        ConfirmFrm = GameObject.Find("ConfirmTips");
        packageUI = GameObject.Find("PanelPackage");
        // PackagePanel and packageUI both hold the same PanelPackage object.
        PackagePanel = GameObject.Find("PanelPackage");
        storeUI = GameObject.Find("PanelStore");
        shopUI = GameObject.Find("PanelShop");
        panelSkill = GameObject.Find("PanelSkillList");
        btnStartFight = GameObject.Find("btnStartFight");
        btnEndFight = GameObject.Find("btnEndFight");
        placeHolderText = GameObject.Find("ItemTips");
        btnPlaceHolderText = GameObject.Find("ButtonTips");
        panelTopLevel = GameObject.Find("PanelTopLevel");
        panelJJCList = GameObject.Find("PanelJJCList");
        panelMineral = GameObject.Find("PanelMineral");
        btnStartDig = GameObject.Find("btnStartDig");
        btnEndDig = GameObject.Find("btnEndDig");
        humBg = GameObject.Find("PanelhumBg");
        otherhumBg = GameObject.Find("OtherhumBg");
        panelHelp = GameObject.Find("PanelHelp");
        panelOtherHumdata = GameObject.Find("PanelOtherHumData");
        panelVip = GameObject.Find("PanelVIP");
        panelCDK = GameObject.Find("PanelCDK");
        panelSale = GameObject.Find("PanelSaleList");
        panelCity = GameObject.Find("PanelCity");
        panelPutItemInSale = GameObject.Find("PanelPutItemInSale");
        panelChangeLuckItem = GameObject.Find("PanelChangeLuckItem");
        panelPowerEquipItem = GameObject.Find("PowerEquipPanel");

        // btnLast and btnNext are kept in fields. They only receive an ItemClickCtrl near the end
        // of this method.
        btnLast = GameObject.Find("btnLast");
        btnNext = GameObject.Find("btnNext");
        GameObject panelRightTools = GameObject.Find("PanelRightTools");


        // The scene names for these toggles use lowercase colour words (checkblue, checkyellow,
        // checkbook), while the fields are capitalised.
        checkWhite = GameObject.Find("checkWhite").GetComponent<Toggle>();
        checkBlue = GameObject.Find("checkblue").GetComponent<Toggle>();
        checkYellow = GameObject.Find("checkyellow").GetComponent<Toggle>();
        checkBook = GameObject.Find("checkbook").GetComponent<Toggle>();

        if (AppConst.IsPhoneClient)
        {
            // The phone layout has a second set of four toggles under the checkC names, bound to
            // the checkc fields.
            checkcWhite= GameObject.Find("checkCWhite").GetComponent<Toggle>();
            checkcBlue = GameObject.Find("checkCblue").GetComponent<Toggle>();
            checkcYellow = GameObject.Find("checkCyellow").GetComponent<Toggle>();
            checkcBook = GameObject.Find("checkCbook").GetComponent<Toggle>();
        }

        // Slider and scrollbar lookups follow the same rule as the labels: each object must exist
        // and carry the requested component.
        SliderhumHp = GameObject.Find("SliderHumLife").GetComponent<Slider>();
        SlidermonsterHp = GameObject.Find("SliderMonsterLife").GetComponent<Slider>();
        SliderhumExp = GameObject.Find("SliderExp").GetComponent<Slider>();
        SliderHumMp = GameObject.Find("SliderHumMp").GetComponent<Slider>();
        SliderMonsterMp = GameObject.Find("SliderMonsterMp").GetComponent<Slider>();
        SliderPetHp = GameObject.Find("SliderPetLife").GetComponent<Slider>();
        // fightMessageSB is shrunk to zero scale at the end of the method.
        fightMessageSB = GameObject.Find("fightMessageSB").GetComponent<Scrollbar>();
        if (AppConst.IsPhoneClient)
        {
            // Sprite paths are relative to a Resources folder, and Resources.Load returns null for
            // a missing path without raising an error. On phone, all six grid, mask and default
            // item fields share one sprite path.
            selectTexture = Resources.Load<Sprite>("UI/btnBigBgFocus");
            noSelectTexture = Resources.Load<Sprite>("UI/btnBigBgNormal");
            itemGridTexture = Resources.Load<Sprite>("UI/itemGridbg");
            defaultItemTexture = Resources.Load<Sprite>("UI/itemGridbg");
            whiteDressTexture = Resources.Load<Sprite>("UI/itemGridbg");
            whiteTexture = Resources.Load<Sprite>("UI/itemGridbg");
            dressGridTexture = Resources.Load<Sprite>("UI/itemGridbg");
            itemMaskTexture =  Resources.Load<Sprite>("UI/itemGridbg");
        }
        else
        {
            // On desktop, selection, grid and mask sprites come from separate paths.
            // dressGridTexture and itemMaskTexture share UIMask, and four other fields share one
            // path.
            selectTexture = Resources.Load<Sprite>("UI/btnBgNormal");
            noSelectTexture = Resources.Load<Sprite>("UI/00161");
            itemGridTexture = Resources.Load<Sprite>("UI/00135");
            defaultItemTexture = Resources.Load<Sprite>("UI/00135");
            whiteDressTexture = Resources.Load<Sprite>("UI/00135");
            whiteTexture = Resources.Load<Sprite>("UI/00135");
                        dressGridTexture = Resources.Load<Sprite>("UI/UIMask");
            itemMaskTexture = Resources.Load<Sprite>("UI/UIMask");
        }
        // The coloured item frames are the same on both platforms. Each colour is loaded into two
        // fields, a dress one and a general one, from a single path.
        yellowDressTexture = Resources.Load<Sprite>("UI/ui_goldItem_014");
        blueDressTexture = Resources.Load<Sprite>("UI/tx_item_blue_014");
        redDressTexture = Resources.Load<Sprite>("UI/tx_item_purple_014");
        yellowTexture = Resources.Load<Sprite>("UI/ui_goldItem_014");
        blueTexture = Resources.Load<Sprite>("UI/tx_item_blue_014");
        redTexture = Resources.Load<Sprite>("UI/tx_item_purple_014");
        
        if (AppConst.IsPhoneClient)
        {
            // On phone, the six human backgrounds come from GetSpriteResources with the same name
            // passed as both arguments. The slot order maps texture 1 to hum4, 2 to hum5, and so
            // on.
            humBgTexture1 = GetSpriteResources("hum4","hum4");
            humBgTexture2 = GetSpriteResources("hum5", "hum5");
            humBgTexture3 = GetSpriteResources("hum3", "hum3");
            humBgTexture4 = GetSpriteResources("hum6", "hum6");
            humBgTexture5 = GetSpriteResources("hum2", "hum2");
            humBgTexture6 = GetSpriteResources("hum1", "hum1");
        }
        else
        {
            // On desktop, the six background slots alternate between two Resources sprites: odd
            // slots get one and even slots get the other.
            humBgTexture1 = Resources.Load<Sprite>("UI/03221");
            humBgTexture2 = Resources.Load<Sprite>("UI/03222");
            humBgTexture3 = Resources.Load<Sprite>("UI/03221");
            humBgTexture4 = Resources.Load<Sprite>("UI/03222");
            humBgTexture5 = Resources.Load<Sprite>("UI/03221");
            humBgTexture6 = Resources.Load<Sprite>("UI/03222");
        }
        // The head sprites and the five cursor textures do not depend on the platform. The cursors
        // are loaded as Texture2D rather than Sprite.
        headTexture1 = Resources.Load<Sprite>("UI/00040");
        headTexture2 = Resources.Load<Sprite>("UI/00160");
        headTexture3 = Resources.Load<Sprite>("UI/00080");
        headTexture4 = Resources.Load<Sprite>("UI/00200");
        headTexture5 = Resources.Load<Sprite>("UI/00120");
        headTexture6 = Resources.Load<Sprite>("UI/00240");
        cursorTexture = Resources.Load<Texture2D>("UI/cusor1");
        storeCursorTexture = Resources.Load<Texture2D>("UI/cusor3");
        saleCursorTexture = Resources.Load<Texture2D>("UI/cusor2");
        changeLuckCursorTexture = Resources.Load<Texture2D>("UI/ItemChange");
        powerEquipCursorTexture = Resources.Load<Texture2D>("UI/powerEquipCursor");
        txtCDK = GameObject.Find("txtCDK").GetComponent<InputField>();
        // The field txtPWD is bound to the object named txtPwd. Scene lookups are case-sensitive,
        // so the string must match the scene's spelling.
        txtPWD = GameObject.Find("txtPwd").GetComponent<InputField>();
        txtItemInSaleNum=GameObject.Find("txtItemInSaleNum").GetComponent<InputField>();
        txtItemInSalePrice=GameObject.Find("txtItemInSalePrice").GetComponent<InputField>();

        // These six image lookups throw if any object is missing, just like the labels.
        imgDC = GameObject.Find("imgDC").GetComponent<Image>();
        imgMC = GameObject.Find("imgMC").GetComponent<Image>();
        imgSC = GameObject.Find("imgSC").GetComponent<Image>();
        imgHP = GameObject.Find("imgHP").GetComponent<Image>();
        imgMP = GameObject.Find("imgMP").GetComponent<Image>();
        imgDouble = GameObject.Find("imgDouble").GetComponent<Image>();

        // These button references are locals, used only to wire listeners in this method. Only
        // btnStartFight, btnEndFight, btnLast and btnNext are kept in fields.
        GameObject btnPackage = GameObject.Find("btnPackage");
        GameObject btnStore = GameObject.Find("btnStore");
        GameObject btnTopLevel = GameObject.Find("btnTopLevel");
        // The skill button is looked up as "btnSKill" with a capital K, matching the scene's
        // spelling rather than the variable name.
        GameObject btnSkill = GameObject.Find("btnSKill");
        GameObject btnShop = GameObject.Find("btnShop");
        GameObject btnBlackSmith = GameObject.Find("btnBlackSmith");
        GameObject btnPaimai = GameObject.Find("btnPaimai");
        GameObject btnClosePackage = GameObject.Find("btnClosePackage");
        GameObject btnCloseStore = GameObject.Find("btnCloseStore");
        GameObject btnCloseShop = GameObject.Find("btnCloseShop");
        GameObject btnCloseTopLevel = GameObject.Find("btnCloseTopLevel");
        GameObject btnCloseSkill = GameObject.Find("btnCloseSkill");
        GameObject btnCloseJJC = GameObject.Find("btnCloseJJC");
        GameObject btnCloseMineral = GameObject.Find("btnCloseMineral");
        GameObject btnCloseSale = GameObject.Find("btnCloseSale");
        GameObject btnClosePutItemInSale = GameObject.Find("btnClosePutItemInSale");
        GameObject btnCloseLuckItemDesc=GameObject.Find("btnCloseLuckItemDesc");
        GameObject btnCloseCDK = GameObject.Find("btnCloseCDK");
        GameObject btnCloseVIP = GameObject.Find("btnCloseVIP");
        GameObject btnClosePowerEquip= GameObject.Find("btnClosePowerEquip");
        GameObject btnCloseHelp = GameObject.Find("btnCloseHelp");
        GameObject btnCloseConfirmFrm = GameObject.Find("btnCloseConfirm");
        GameObject btnChangeLuckItem = GameObject.Find("btnChangeLuckItem");
        GameObject btnPowerWeapone = GameObject.Find("btnPowerWeapone");
        GameObject btnCloseOtherHumData = GameObject.Find("btnCloseOtherHumData");

        // itemCtrl is reused for each toolbar button. AddComponent attaches a new ItemClickCtrl,
        // then GetComponent fetches it so that its sender field can be set to the button's label
        // string.
        ItemClickCtrl itemCtrl = null;
        // Each toolbar button follows the same steps: null check, an onClick listener that opens
        // its panel, then an ItemClickCtrl with a label. A button missing from the scene is simply
        // skipped.
        if (btnPackage != null)
        {
            btnPackage.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // The package button calls ShowPackage with true. The other toolbar buttons call
                // their show methods without arguments.
                ShowPackage(true);
            });
            // AddComponent adds another component on every call, so running this method again puts
            // a second ItemClickCtrl on the same button.
            btnPackage.AddComponent(itemClickCtrl);
            itemCtrl = btnPackage.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "背包";
        }
        if (btnStore != null)
        {
            btnStore.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowStore();
            });
            btnStore.AddComponent(itemClickCtrl);
            itemCtrl = btnStore.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "仓库";
        }
        if (btnTopLevel != null)
        {
            btnTopLevel.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                GetTopLevel();
            });
            btnTopLevel.AddComponent(itemClickCtrl);
            itemCtrl = btnTopLevel.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "排行榜";
        }
        if (btnSkill != null)
        {
            btnSkill.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowSkillList();
            });
            btnSkill.AddComponent(itemClickCtrl);
            itemCtrl = btnSkill.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "技能";
        }
        if (btnShop != null)
        {
            btnShop.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShop();
            });
            btnShop.AddComponent(itemClickCtrl);
            itemCtrl = btnShop.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "商店";
        }
        if (btnBlackSmith != null)
        {
            btnBlackSmith.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowMineral();
            });
            btnBlackSmith.AddComponent(itemClickCtrl);
            itemCtrl = btnBlackSmith.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "锻造及合成";
        }
        if (btnPaimai != null)
        {
            btnPaimai.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowPanelSale();
            });
            btnPaimai.AddComponent(itemClickCtrl);
            itemCtrl = btnPaimai.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "交易行";
        }
        // The close buttons from here on get only an onClick listener and no ItemClickCtrl label.
        if (btnClosePackage != null)
        {
            btnClosePackage.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HidePackage();
            });
        }
        if (btnCloseStore != null)
        {
            btnCloseStore.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideStore();
            });
        }
        if (btnCloseShop != null)
        {
            btnCloseShop.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideShop();
            });
        }
        if (btnCloseTopLevel != null)
        {
            btnCloseTopLevel.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideTopLevel();
            });
        }
        if (btnCloseSkill != null)
        {
            btnCloseSkill.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideSkillList();
            });
        }
        if (btnCloseJJC != null)
        {
            btnCloseJJC.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideJJCList();
            });
        }
        if (btnCloseMineral != null)
        {
            btnCloseMineral.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideMineral();
            });
        }
        if (btnCloseSale != null)
        {
            btnCloseSale.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClosePanelSale();
            });
        }
        if (btnClosePutItemInSale != null)
        {
            btnClosePutItemInSale.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClosepanelPutItemInSale();
            });
        }
        if (btnCloseLuckItemDesc != null)
        {
            btnCloseLuckItemDesc.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                CloseChangeLuckPanel();
            });
        }
        if (btnCloseCDK != null)
        {
            btnCloseCDK.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideCDK();
            });
        }
        if (btnCloseVIP != null)
        {
            btnCloseVIP.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                CloseVipPanel();
            });
        }
        if (btnClosePowerEquip != null)
        {
            btnClosePowerEquip.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ClosePowerEquipPanel();
            });
        }
        if (btnCloseHelp != null)
        {
            btnCloseHelp.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideHelp();
            });
        }
        if (btnCloseConfirmFrm != null)
        {
            btnCloseConfirmFrm.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideConfirmFrm();
            });
        }
        // btnChangeLuckItem and btnPowerWeapone are action buttons inside panels. They run the
        // luck-change and power-equip actions rather than closing anything.
        if (btnChangeLuckItem != null)
        {
            btnChangeLuckItem.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ChangeItemLuckToNewItem();
            });
        }
        if (btnPowerWeapone != null)
        {
            btnPowerWeapone.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                PowerEquipSubmit();
            });
        }
        if (btnCloseOtherHumData != null)
        {
            btnCloseOtherHumData.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HideOthereHumdataPanel();
            });
        }

        // The scene 14 button is created at runtime rather than found. Its parent is PanelScenes
        // on phone and PanelSelectSences on desktop.
        GameObject btnScene14= null;
        // When GameLogic has no PanelManager, btnScene14 stays null and scene 14 gets no button
        // here.
        PanelManager manager = GameObject.Find("GameLogic").GetComponent<PanelManager>();
        if (manager != null)
        {
            if (AppConst.IsPhoneClient)
            {
                btnScene14 = manager.CreateGameObjectOnParent("btnScene14", "PanelScenes");
            }
            else
            {
                btnScene14 = manager.CreateGameObjectOnParent("btnScene14", "PanelSelectSences");
            }
            if (btnScene14 != null)
            {
                // The listener passes the scene id as the string "14", the same form the found
                // scene buttons use below.
                btnScene14.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    SelectSecen("14");
                });
                RectTransform recbtnScene14 = btnScene14.GetComponent<RectTransform>();
                // Scale and position are reset right after creation, then the button is placed at
                // a fixed offset within its parent: (-100, -206) on desktop and (-400, -160) on
                // phone.
                btnScene14.transform.localScale = Vector3.one;
                btnScene14.transform.localPosition = Vector3.zero;
                if (!AppConst.IsPhoneClient)
                {
                    recbtnScene14.localPosition = new Vector3(-100, -206, 0);
                }
                else
                {
                    recbtnScene14.localPosition = new Vector3(-400, -160, 0);
                }
            }
        }
        

        // Scenes 1 to 4 and 7 to 13 come from objects already in the scene. No buttons for 5 and 6
        // are looked up here, and 14 was created above.
        GameObject btnScene1= GameObject.Find("btnScene1");
        GameObject btnScene2 = GameObject.Find("btnScene2");
        GameObject btnScene3 = GameObject.Find("btnScene3");
        GameObject btnScene4 = GameObject.Find("btnScene4");
        
        GameObject btnScene7 = GameObject.Find("btnScene7");
        GameObject btnScene8 = GameObject.Find("btnScene8");
        GameObject btnScene9 = GameObject.Find("btnScene9");
        GameObject btnScene10 = GameObject.Find("btnScene10");
        GameObject btnScene11 = GameObject.Find("btnScene11");
        GameObject btnScene12 = GameObject.Find("btnScene12");
        GameObject btnScene13 = GameObject.Find("btnScene13");

        GameObject btnTowerFight = GameObject.Find("btnTowerFight");


        // Each scene button passes its own number as a string to SelectSecen. For example,
        // btnScene7 calls SelectSecen("7").
        if (btnScene1 != null)
        {
            btnScene1.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("1");
            });
        }
        if (btnScene2 != null)
        {
            btnScene2.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("2");
            });
        }
        if (btnScene3 != null)
        {
            btnScene3.GetComponent<Button>().onClick.AddListener(delegate ()
           {
               SelectSecen("3");
           });
        }
        if (btnScene4 != null)
        {
            btnScene4.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("4");
            });
        }
        if (btnScene7 != null)
        {
            btnScene7.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("7");
            });
        }
        if (btnScene8 != null)
        {
            btnScene8.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("8");
            });
        }
        if (btnScene9 != null)
        {
            btnScene9.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("9");
            });
        }
        if (btnScene10 != null)
        {
            btnScene10.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("10");
            });
        }
        if (btnScene11 != null)
        {
            btnScene11.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("11");
            });
        }
        if (btnScene12 != null)
        {
            btnScene12.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("12");
            });
        }
        if (btnScene13 != null)
        {
            btnScene13.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SelectSecen("13");
            });
        }

        if (btnTowerFight != null)
        {
            // The tower button gets its listener on all platforms. Only on desktop is it reset and
            // moved to (-100, -243), just below the desktop scene 14 button at y = -206.
            btnTowerFight.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                EnterTower();
            });
            if (!AppConst.IsPhoneClient)
            {
                RectTransform recbtnTowerFight  = btnTowerFight.GetComponent<RectTransform>();
                btnTowerFight.transform.localScale = Vector3.one;
                btnTowerFight.transform.localPosition = Vector3.zero;
                recbtnTowerFight.localPosition = new Vector3(-100, -243, 0);

            }
        }

        // btnStartFight and btnEndFight were stored in fields earlier. Here they only get their
        // listeners.
        if (btnStartFight != null)
        {
            btnStartFight.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                StartFight();
            });
        }
        if (btnEndFight != null)
        {
            btnEndFight.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                EndFight();
            });
        }

        // These package and settings action buttons are wired only when found and get no
        // ItemClickCtrl.
        GameObject btnclearPackage = GameObject.Find("btnClearPackage");
        GameObject btnSave = GameObject.Find("btnSave");
        GameObject btnSold = GameObject.Find("btnSold");
        GameObject btnSale = GameObject.Find("btnSale");
        GameObject btnChangeItem = GameObject.Find("btnChangeItem");
        GameObject btnPowerItem = GameObject.Find("btnPowerItem");

        if (btnclearPackage != null)
        {
            btnclearPackage.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                AutoSellItem();
            });
        }
        if (btnSave != null)
        {
            btnSave.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SaveSettings();
            });
        }
        if (btnSold != null)
        {
            btnSold.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SellItem();
            });
        }
        if (btnSale != null)
        {
            btnSale.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                SaleItem();
            });
        }
        if (btnChangeItem != null)
        {
            btnChangeItem.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ChangeLuckItem();
            });
        }
        if (btnPowerItem != null)
        {
            btnPowerItem.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowPowerEquipCursor();
            });
        }
        // These lookups run on both platforms. The names btnVIP and btnCDk differ in case from
        // their variables and must match the scene.
        GameObject btnHelp = GameObject.Find("btnHelp");
        GameObject btnVip = GameObject.Find("btnVIP");
        GameObject btnCdk = GameObject.Find("btnCDk");
        GameObject btnTuijian= GameObject.Find("btnTuijian");
        GameObject btnHumSign= GameObject.Find("btnHumSign");
        GameObject btnBuyVIP= GameObject.Find("btnBuyVIP");
        // Phone-only button locals start as null. They are looked up and wired only inside the
        // phone branch, so desktop never touches them.
        GameObject btnBuyVip1 = null;
        GameObject btnSubmitCDK = GameObject.Find("btnSubmitCDK");
        GameObject btnAutoFight = GameObject.Find("btnAutoFight");
        GameObject btnHum=null;
        GameObject btnCity = null;
        GameObject btnScene = null;
        GameObject btnCloseItemDesc = null;
        GameObject btnEnterSecen=null;
        GameObject btnCloseScene = null;
        GameObject btnOpenStore = GameObject.Find("btnOpenStore");
        GameObject btnShowHelp=null;
        if (AppConst.IsPhoneClient)
        {
            btnShowHelp = GameObject.Find("btnShowHelp");
            btnBuyVip1 = GameObject.Find("btnBuyVip1");
            btnHum = GameObject.Find("btnHum");
            btnCity = GameObject.Find("btnCity");
            btnScene = GameObject.Find("btnScene");
            btnCloseItemDesc = GameObject.Find("btnCloseItemDesc");
            btnEnterSecen = GameObject.Find("btnEnterSecen");
            btnCloseScene = GameObject.Find("btnCloseScene");

            // Phone navigation buttons switch between the human data, city and scene screens,
            // which are separate panels in the phone layout.
            if (btnHum != null)
            {
                btnHum.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowHumdataUI();
                });
            }
            if (btnCity != null)
            {
                btnCity.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowPanelCity();
                });
            }
            if (btnScene != null)
            {
                btnScene.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowScenes();
                });
            }

            if (btnCloseItemDesc != null)
            {
                btnCloseItemDesc.GetComponent<Button>().onClick.AddListener(delegate ()
                  {
                      HideItemDesc();
                  });
            }
            if (btnEnterSecen != null)
            {
                btnEnterSecen.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    EnterScenes();
                });
            }

            if (btnCloseScene != null)
            {
                btnCloseScene.GetComponent<Button>().onClick.AddListener(delegate ()
                  {
                      HideScenes();
                  });
            }

            // btnOpenStore is looked up on both platforms but wired only on phone, where it calls
            // ShowStore like btnStore.
            if (btnOpenStore!=null)
            {
                btnOpenStore.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowStore();
                });
            }
            if (btnBuyVip1 != null)
            {
                btnBuyVip1.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowVipPanel();
                });
            }
            // On phone, both btnShowHelp and btnHelp call ShowHelp.
            if (btnShowHelp != null)
            {
                btnShowHelp.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ShowHelp();
                });
            }
        }
        // The second group of toolbar buttons follows the same pattern as the first: a listener,
        // then an ItemClickCtrl whose sender is a label string.
        if (btnHelp != null)
        {
            btnHelp.GetComponent<Button>().onClick.AddListener(delegate ()
          {
              ShowHelp();
          });
            btnHelp.AddComponent(itemClickCtrl);
            itemCtrl = btnHelp.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "查看游戏帮助";
        }
        if (btnVip != null)
        {
            btnVip.GetComponent<Button>().onClick.AddListener(delegate ()
             {
                 ShowVipPanel();
             });
            btnVip.AddComponent(itemClickCtrl);
            itemCtrl = btnVip.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "查看VIP权益";
        }
        if (btnCdk != null)
        {
            btnCdk.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowCDK();
            });
            btnCdk.AddComponent(itemClickCtrl);
            itemCtrl = btnCdk.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "输入充值卡";
        }
        if (btnHumSign != null)
        {
            btnHumSign.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                HumSign();
            });
            btnHumSign.AddComponent(itemClickCtrl);
            itemCtrl = btnHumSign.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "签到领奖励";
        }
        if (btnTuijian != null)
        {
            btnTuijian.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Tuijian();
            });
            btnTuijian.AddComponent(itemClickCtrl);
            itemCtrl = btnTuijian.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "推广得元宝";
        }
        // The VIP purchase, CDK submit and auto-fight buttons get only listeners, with no
        // ItemClickCtrl label.
        if (btnBuyVIP != null)
        {
            btnBuyVIP.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                BuyVip();
            });
        }
        
        if (btnSubmitCDK != null)
        {
            btnSubmitCDK.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                GetCDKGift();
            });
        }
        if (btnAutoFight != null)
        {
            btnAutoFight.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                AutoFight();
            });
        }

       
        

        // The shop tabs do not pass their own number: btnStdMode1 passes "4", btnStdMode5 passes
        // "0" and btnStdMode7 passes "3". This block is the only place that links a tab to the
        // string ShowShopItemsByStdMode receives.
        GameObject btnStdMode1 = GameObject.Find("btnStdMode1");
        GameObject btnStdMode2 = GameObject.Find("btnStdMode2");
        GameObject btnStdMode3 = GameObject.Find("btnStdMode3");
        GameObject btnStdMode4 = GameObject.Find("btnStdMode4");
        GameObject btnStdMode5= GameObject.Find("btnStdMode5");
        GameObject btnStdMode6 = GameObject.Find("btnStdMode6");
        GameObject btnStdMode7 = GameObject.Find("btnStdMode7");
        if (btnStdMode1 != null)
        {
            btnStdMode1.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("4");
            });
        }
        if (btnStdMode2 != null)
        {
            btnStdMode2.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("5");
            });
        }
        if (btnStdMode3 != null)
        {
            btnStdMode3.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("22");
            });
        }
        if (btnStdMode4 != null)
        {
            btnStdMode4.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("20");
            });
        }
        if (btnStdMode5 != null)
        {
            btnStdMode5.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("0");
            });
        }
        if (btnStdMode6 != null)
        {
            btnStdMode6.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("26");
            });
        }
        if (btnStdMode7 != null)
        {
            btnStdMode7.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowShopItemsByStdMode("3");
            });
        }


        // Crafting buttons live on PanelMineral. They are found here while that panel is still
        // active.
        GameObject btnMakeWeapone = GameObject.Find("btnMakeWeapone");
        GameObject btnMakeFly = GameObject.Find("btnMakeFly");
        GameObject btnMakeFly2 = GameObject.Find("btnMakeFly2");
        GameObject btnMakeFlyUp = GameObject.Find("btnMakeFlyUp");
        GameObject btnMakeEquip = GameObject.Find("btnMakeEquip");
        GameObject btnMakeBook;
        if (AppConst.IsPhoneClient)
        {
            // btnMakeBook is created under PanelMineral on both platforms through the manager
            // found above.
            btnMakeBook = manager.CreateGameObjectOnParent("btnMakeBook", "PanelMineral");
        }
        else
        {
            btnMakeBook = manager.CreateGameObjectOnParent("btnMakeBook", "PanelMineral");
        }
        if (btnMakeBook != null)
        {
            btnMakeBook.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                GatherBook();
            });
            RectTransform recbtnMakeBook = btnMakeBook.GetComponent<RectTransform>();
            btnMakeBook.transform.localScale = Vector3.one;
            btnMakeBook.transform.localPosition = Vector3.zero;
            // After the scale and position reset, the book button goes to (110, 30) on desktop and
            // (398, -500) on phone, relative to PanelMineral.
            if (!AppConst.IsPhoneClient)
            {
                recbtnMakeBook.localPosition = new Vector3(110, 30, 0);
            }
            else
            {
                recbtnMakeBook.localPosition = new Vector3(398, -500, 0);
            }
        }

        if (btnMakeWeapone != null)
        {
            btnMakeWeapone.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                MakeItem();
            });
        }
        // The three fly buttons share MakeFly and differ only in the argument: 0, 1 and 2.
        if (btnMakeFly != null)
        {
            btnMakeFly.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                MakeFly(0);
            });
        }
        if (btnMakeFly2 != null)
        {
            btnMakeFly2.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                MakeFly(1);
            });
        }
        if (btnMakeFlyUp != null)
        {
            btnMakeFlyUp.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                MakeFly(2);
            });
        }

        if (btnMakeEquip != null)
        {
            btnMakeEquip.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                GatherEqip();
            });
        }
        // The put-on-sale submit button sits in PanelPutItemInSale. It is found here because that
        // panel is deactivated only at the end.
        GameObject btnPutItemInSale = GameObject.Find("btnPutItemInSale");
        if (btnPutItemInSale != null)
        {
            btnPutItemInSale.GetComponent<Button>().onClick.AddListener(delegate ()
             {
                 PutItemToSale();
             });
        }

        GameObject btnJJC;
        if (AppConst.IsPhoneClient)
        {
            // btnJJC is created under PanelRightTools on both platforms and gets its label like
            // the other toolbar buttons.
            btnJJC = manager.CreateGameObjectOnParent("btnJJC", "PanelRightTools");
        }
        else
        {
            btnJJC = manager.CreateGameObjectOnParent("btnJJC", "PanelRightTools");
        }

        if (btnJJC != null)
        {
            btnJJC.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowJJCList();
            });
            btnJJC.AddComponent(itemClickCtrl);
            itemCtrl = btnJJC.GetComponent<ItemClickCtrl>();
            itemCtrl.sender = "竞技场";            
        }

        // The arena button is reset and then placed relative to PanelRightTools: (130, 0) on
        // desktop and (398, 200) on phone.
        RectTransform recbtnJJC = btnJJC.GetComponent<RectTransform>();
        btnJJC.transform.localScale = Vector3.one;
        btnJJC.transform.localPosition = Vector3.zero;
        if (!AppConst.IsPhoneClient)
        {
            recbtnJJC.localPosition = new Vector3(130, 0, 0);
        }
        else
        {
            recbtnJJC.localPosition = new Vector3(398, 200, 0);
        }

        // On phone the chat box goes into PanelFight instead of PanelTalkList. The parent must be
        // found, and the manager present, before the Talk object is created.
        GameObject panelTalkList = GameObject.Find("PanelTalkList");
        if (AppConst.IsPhoneClient)
        {
            panelTalkList = GameObject.Find("PanelFight");
        }
        if (panelTalkList != null && manager != null)
        {
            // parentName must name the same object looked up above, because
            // CreateGameObjectOnParent receives the parent's name rather than the GameObject.
            string parentName = "PanelTalkList";
            if (AppConst.IsPhoneClient)
            {
                parentName = "PanelFight";
            }
            GameObject talk = manager.CreateGameObjectOnParent("Talk", parentName);
            if (talk != null)
            {
                if (AppConst.IsPhoneClient)
                {
                    RectTransform recTalk = talk.GetComponent<RectTransform>();
                    // On phone the created chat box is moved 1420 units down from where it was
                    // created. For example, y = 600 becomes y = -820.
                    recTalk.localPosition = new Vector3(recTalk.localPosition.x, recTalk.localPosition.y - 1420, 0);
                }
                Debug.Log("Create:" + talk);
                // FindChild searches Talk's child transforms by name, so the created Talk object
                // must contain btnTalkSubmit and txtTalkContent.
                Button submitButton = talk.transform.FindChild("btnTalkSubmit").gameObject.GetComponent<Button>();
                InputField content = talk.transform.FindChild("txtTalkContent").gameObject.GetComponent<InputField>();
                // The submit listener is attached only when both child components were found.
                if (submitButton != null && content != null)
                {
                    submitButton.onClick.AddListener(delegate ()
                   {
                       SendSpeakContent();
                   });
                }
            }
        }

        // The pager buttons get an ItemClickCtrl but no sender label.
        if (btnLast != null)
        {
            btnLast.AddComponent(typeof(ItemClickCtrl));
        }
        if (btnNext != null)
        {
            btnNext.AddComponent(typeof(ItemClickCtrl));
        }

        // Scaling the fight scrollbar to zero hides it on screen while the object stays active.
        fightMessageSB.transform.localScale = new Vector3(0f, 0f, 0);


        // Deactivation comes last because GameObject.Find only returns active objects. Moving any
        // SetActive(false) earlier would make later lookups under that panel return null. Phone
        // hides nearly every panel, including fight, scenes and city. Desktop leaves package,
        // shop, skill, arena list and city as the scene has them.
        if (AppConst.IsPhoneClient)
        {
            // These four phone-only panels are found just before hiding. They must be present,
            // because SetActive is called on them without a check.
            panelHumData = GameObject.Find("PanelHumData");
            panelFight = GameObject.Find("PanelFight");
            panelScenes = GameObject.Find("PanelScenes");
            panelItemDesc = GameObject.Find("PanelItemDesc");
            panelCity.SetActive(false);
            panelFight.SetActive(false);
            panelScenes.SetActive(false);
            packageUI.SetActive(false);
            storeUI.SetActive(false);
            shopUI.SetActive(false);
            panelTopLevel.SetActive(false);
            panelSkill.SetActive(false);
            panelJJCList.SetActive(false);
            panelMineral.SetActive(false);
            panelItemDesc.SetActive(false);
            panelPutItemInSale.SetActive(false);
            panelHelp.SetActive(false);
            panelVip.SetActive(false);
            panelCDK.SetActive(false);
            panelChangeLuckItem.SetActive(false);
            panelPowerEquipItem.SetActive(false);
            ConfirmFrm.SetActive(false);
        }
        else
        {
            // On desktop only the popups and side panels are hidden, and panelSale is hidden only
            // on this platform.
            panelTopLevel.SetActive(false);
            panelMineral.SetActive(false);
            panelHelp.SetActive(false);
            panelVip.SetActive(false);
            panelCDK.SetActive(false);
            panelPutItemInSale.SetActive(false);
            panelChangeLuckItem.SetActive(false);
            panelPowerEquipItem.SetActive(false);
            storeUI.SetActive(false);
            panelSale.SetActive(false);
            ConfirmFrm.SetActive(false);
            panelPutItemInSale.SetActive(false);
        }
    }
}
