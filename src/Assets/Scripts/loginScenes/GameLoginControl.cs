/*
 * Runs the login scene of a Unity client: it looks up the scene's UI objects by name, wires their
 * buttons, and sends login, account creation and password change requests through the shared Game
 * connection. Results come back as named events on EventDispatcher, which this component registers
 * in Start and ticks every frame in Update. FindGameObject must run before anything else, because
 * every handler reads the fields it fills. A static flag makes sure the SocketClient prefab is
 * instantiated only once, even if the scene is loaded again. After a successful login, the
 * character selection scene is loaded asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleFramework;
using SimpleFramework.Manager;

namespace Mir2dClient.Logic
{
    /// <summary>
    /// Scene controller for the login screen; its public fields are overwritten in FindGameObject,
    /// so any values assigned in the Inspector are replaced at startup.
    /// </summary>
    public class GameLoginControl : MonoBehaviour
    {
        /// <summary>
        /// 登陆界面
        /// </summary>
        public GameObject loginUI;
        /// <summary>
        /// 广播界面
        /// </summary>
        public GameObject broadCastUI;
        /// <summary>
        /// 用户账号输入框
        /// </summary> 
        public InputField userName;
        /// <summary>
        /// 推荐码
        /// </summary>
        public InputField txtTuijian;
        /// <summary>
        /// changepwd controlities
        /// </summary>
        public InputField cuserName, userPwd, cuserPwd, creuserPwd;
        /// <summary>
        /// 记住密码和账号
        /// </summary>
        public Toggle remanberName;

        /// <summary>
        /// 创建账号界面
        /// </summary>
        public GameObject createUserUI;
        /// <summary>
        /// 修改密码界面
        /// </summary>
        public GameObject changePwdUI;
        //创建账号相关
        public InputField createUserName, createUserPwd, createUserComfirmPwd;
        /// <summary>
        /// Buttons are stored as GameObjects so they can be hidden with SetActive while a request
        /// is pending; their Button components are fetched when listeners are added.
        /// </summary>
        public GameObject btnCreateUser, btnLogin, btnChangePwd, btnCloseBroadCast;
        public GameObject createUser, btnUserCancle, SocketClient, btnCUserSubmit, btnCUserCancle;
        public Text lblMessage, lblCreateMessage, lblChangePwdMessage, lblSystemMessage;
        /// <summary>
        /// Set by the CheckVersionSucess and CheckVersionFalse events; OnLogin refuses to send
        /// anything while it is false.
        /// </summary>
        bool ischeckVersion = false;
        /// <summary>
        /// Static, so it outlives a reload of this scene; it keeps a second SocketClient instance
        /// from being created when the login scene is entered again.
        /// </summary>
        public static bool IsCreateGame = false;
        /// <summary>
        /// Holds the SocketClient instance made on the first load only; on later loads it stays
        /// null.
        /// </summary>
        GameObject clone = null;
        /// <summary>
        /// Loading Progress
        /// </summary>
        GameObject loading;
        Sequence loadingSeq;

        public Image loadingImg;

        private ResourceManager rs;

        void Awake()
        {
            // Keeps the player updating while the window is unfocused, so the connection and event
            // ticking continue in the background.
            Application.runInBackground = true;
            // Frame rate cap; it also sets how often Update ticks the event dispatcher.
            Application.targetFrameRate = 40;
        }
        /// <summary>
        /// 寻找GameObject
        /// </summary>
        void FindGameObject()
        {
            // GameObject.Find only returns active objects, so every panel looked up here,
            // including createUserUI and changePwdUI, must be active in the scene at load. They
            // are hidden only afterwards, further down in this method.
            loginUI = GameObject.Find("loginUI");
            broadCastUI = GameObject.Find("BroadCastBgUI");
            // GetComponent on a failed Find throws a NullReferenceException, so a renamed scene
            // object breaks the whole setup here; the null checks below only guard the button
            // objects.
            userName = GameObject.Find("userName").GetComponent<InputField>();
            txtTuijian = GameObject.Find("txtTuijian").GetComponent<InputField>();
            cuserName = GameObject.Find("txtCUserName").GetComponent<InputField>();
            userPwd = GameObject.Find("userPwd").GetComponent<InputField>();
            cuserPwd = GameObject.Find("txtCUserPwd").GetComponent<InputField>();
            creuserPwd = GameObject.Find("txtCUserConfirmPwd").GetComponent<InputField>();
            remanberName = GameObject.Find("ToggleRemanberName").GetComponent<Toggle>();
            createUserUI = GameObject.Find("createUserUI");
            changePwdUI = GameObject.Find("changePwd");
            createUserName = GameObject.Find("txtUserName").GetComponent<InputField>();
            createUserPwd = GameObject.Find("txtUserPwd").GetComponent<InputField>();
            createUserComfirmPwd = GameObject.Find("txtUserConfirmPwd").GetComponent<InputField>();
            btnCreateUser = GameObject.Find("btnUserSubmit");
            btnLogin = GameObject.Find("loginSubmit");
            btnChangePwd = GameObject.Find("btnchangePwd");
            btnCloseBroadCast = GameObject.Find("btnCloseBroadCast");
            createUser = GameObject.Find("createUser");
            btnUserCancle = GameObject.Find("btnUserCancle");
            btnCUserSubmit = GameObject.Find("btnCUserSubmit");
            btnCUserCancle = GameObject.Find("btnCUserCancle");
            lblMessage = GameObject.Find("lblMessage").GetComponent<Text>();
            lblCreateMessage = GameObject.Find("lblCreateMessage").GetComponent<Text>();
            lblChangePwdMessage = GameObject.Find("lblChangeCreateMessage").GetComponent<Text>();
            lblSystemMessage = GameObject.Find("lblSystemMessage").GetComponent<Text>();

            // Loads the prefab asset only; the live object is the clone created below, which Unity
            // names "SocketClient(Clone)", and OnChangeServer looks it up by that name.
            SocketClient = Resources.Load("SocketClient") as GameObject;
            if (!IsCreateGame)
            {
                clone = Instantiate(SocketClient);
                IsCreateGame = true;
            }

            // The flag is forced on here, so the phone branches below and in CreateDDLServer are
            // taken and OnGUI draws nothing.
            AppConst.IsPhoneClient = true;
            if (AppConst.IsPhoneClient)
            {
                loadingImg = GameObject.Find("loading").GetComponent<Image>();
            }
            // Panels are hidden after all lookups are done, because once inactive, Find could no
            // longer locate their children.
            if (createUserUI != null)
            {
                createUserUI.SetActive(false);
            }

            if (changePwdUI != null)
            {
                changePwdUI.SetActive(false);
            }

            if (btnCloseBroadCast != null)
            {
                btnCloseBroadCast.GetComponent<Button>().onClick.AddListener(() => HideBroadCastUI());
            }

            if (btnLogin != null)
            {
                btnLogin.GetComponent<Button>().onClick.AddListener(() => OnLogin());
            }

            if (createUser != null)
            {
                createUser.GetComponent<Button>().onClick.AddListener(() => OnCreateNewUser());
            }

            if (btnChangePwd != null)
            {
                btnChangePwd.GetComponent<Button>().onClick.AddListener(() => ShowChangePwdUI());
            }

            if (btnCreateUser != null)
            {
                btnCreateUser.GetComponent<Button>().onClick.AddListener(() => OnCreateNewUserSubmit());
            }

            if (btnUserCancle != null)
            {
                btnUserCancle.GetComponent<Button>().onClick.AddListener(() => OnCreateNewUserClose());
            }

            if (btnCUserSubmit != null)
            {
                btnCUserSubmit.GetComponent<Button>().onClick.AddListener(() => ChangePwdSubmit());
            }

            if (btnCUserCancle != null)
            {
                btnCUserCancle.GetComponent<Button>().onClick.AddListener(() => HideChangePwdUI());
            }
            // Fixed notice text shown in the system message label.
            lblSystemMessage.text = "1.游戏处于测试阶段\n2.游戏需要网络环境\n3.QQ群:100000001\n当前版本:V1.6.0\n开启竞技场测试！";
        }
        /// <summary>
        /// 创建服务器选择
        /// </summary>
        void CreateDDLServer()
        {
            // Picks the phone dropdown panel instead of the default one when the phone flag is
            // set.
            GameObject group = GameObject.Find("ddlServerPanel");
            if (AppConst.IsPhoneClient)
            {
                group = GameObject.Find("ddlServerPhonePanel");
            }
            if (group != null)
            {
                RectTransform rect = group.GetComponent<RectTransform>();
                // Moves the panel up by 80 units from its current spot each time this runs, so a
                // second call would shift it again.
                rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y + 80, 0);
                Dropdown mDropdown = group.GetComponent<Dropdown>();
                if (mDropdown != null)
                {
                    // The saved index is applied before the listener is attached, so setting the
                    // value here does not trigger OnChangeServer and its reconnect. SetServerIp is
                    // called directly instead.
                    mDropdown.value = GameSettings.serverIndex;
                    SetServerIp(GameSettings.serverIndex);
                    mDropdown.onValueChanged.AddListener((int x) => { OnChangeServer(x); });
                }
            }
        }
        /// <summary>
        /// 设置服务端地址
        /// </summary>
        /// <param name="serverIndex"></param>
        private void SetServerIp(int serverIndex)
        {
            // Only indices 0 and 1 are mapped; any other index leaves AppConst's address and name
            // unchanged.
            if (serverIndex == 0)
            {
                AppConst.ServerAddress = "203.0.113.10:5055";
                AppConst.ServerName = "M2PhotonServer";
            }
            else if (serverIndex == 1)
            {
                AppConst.ServerAddress = "203.0.113.11:5055";
                AppConst.ServerName = "M2PhotonServer2";
            }
        }

        private void OnChangeServer(int serverIndex)
        {
            // The chosen index is written to GameSettings, but it is only saved to disk when
            // SaveXMLSettings runs during a login.
            GameSettings.serverIndex = serverIndex;
            SetServerIp(serverIndex);
            // Finds the instance created in FindGameObject by Unity's clone name and reconnects it
            // to the address just set; this throws if that object does not exist.
            Game game = GameObject.Find("SocketClient(Clone)").GetComponent<Game>();
            game.ReConnectedToServer();
        }

        /// <summary>
        /// 添加用户事件
        /// </summary>
        void Start()
        {
            // Must come first, because every line below uses fields this call fills.
            FindGameObject();
            loginUI.SetActive(true);
            createUserUI.SetActive(false);
            //loading
            CreateLoadingTween();
            // Settings are read before the fields below are filled, so the saved account, password
            // and server index are available.
            GameSettings.ReadXMLSettings();

            if (GameSettings.isRemanberName)
            {
                remanberName.isOn = true;
                userName.text = GameSettings.uemail;
                // A null saved password leaves the password field as it is in the scene.
                if (GameSettings.pwd != null)
                {
                    userPwd.text = GameSettings.pwd;
                }
            }
            else
            {
                remanberName.isOn = false;
            }
            // Listeners are matched by string name; a name that differs from the one raised
            // elsewhere means the handler is never called.
            EventDispatcher.Instance().RegistEventListener("OnCreateUserSucess", OnCreateUserSucess);
            EventDispatcher.Instance().RegistEventListener("OnCreateUserFalse", OnCreateUserFalse);
            EventDispatcher.Instance().RegistEventListener("OnLoginSucess", OnLoginSucess);
            EventDispatcher.Instance().RegistEventListener("OnLoginFalse", OnLoginFalse);

            EventDispatcher.Instance().RegistEventListener("CheckVersionSucess", CheckVersionSucess);
            EventDispatcher.Instance().RegistEventListener("CheckVersionFalse", CheckVersionFalse);

            EventDispatcher.Instance().RegistEventListener("OnChangePwdResult", ChangePwdResult);
            CreateDDLServer();
        }
        private void CreateLoadingTween()
        {
            if (loadingImg != null)
            {
                // Animates the fill from its current amount down to 0 over 1.5 seconds, then back,
                // forever. Each half cycle flips the fill direction, so the ring appears to sweep
                // on instead of rewinding. It starts paused and hidden.
                loadingImg.DOFillAmount(0, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).OnStepComplete(() =>
                {
                    loadingImg.fillClockwise = !loadingImg.fillClockwise;
                }).Pause();

                loadingImg.enabled = false;
            }
        }
        private void ShowLoading()
        {
            if (loadingImg != null)
            {
                loadingImg.enabled = true;
                // PlayAll and PauseAll act on every DOTween tween in the game, not just the
                // loading ring.
                DOTween.PlayAll();
            }
        }
        private void HideLoading()
        {
            if (loadingImg != null)
            {
                loadingImg.enabled = false;
                DOTween.PauseAll();
            }
        }
        void OnLoginSucess(EventBase eb)
        {
            // The event value must be a Users entity, or this cast throws; the result is kept in
            // GameSettings.User for later scenes.
            GameSettings.User = (Components.Entities.Users)eb.eventValue;
            Debug.Log("获取用户ID为：" + GameSettings.User.Userid);
            //跳转界面
            Application.LoadLevelAsync("GameSelCharactorPhone");
        }

        void OnLoginFalse(EventBase eb)
        {
            // Hides the spinner and brings back the login button that OnLogin hid, so the player
            // can try again.
            HideLoading();
            btnLogin.SetActive(true);
        }

        void CheckVersionSucess(EventBase eb)
        {
            ischeckVersion = true;
        }
        void CheckVersionFalse(EventBase eb)
        {
            ischeckVersion = false;
        }
        /// <summary>
        /// The create panel and its submit button are only reset on success; the message goes to
        /// outMsg, which OnGUI shows only on non-phone clients.
        /// </summary>
        void OnCreateUserSucess(EventBase eb)
        {
            loginUI.SetActive(true);
            createUserUI.SetActive(false);
            btnCreateUser.SetActive(true);
            GameSettings.outMsg = "创建用户成功";
        }
        void OnCreateUserFalse(EventBase eb)
        {
            // Re-enables the submit button hidden by OnCreateUserSubmit; the create panel stays
            // open showing the error.
            btnCreateUser.SetActive(true);
            lblCreateMessage.text = "创建账号失败，请更换账号名！";
        }

        void ChangePwdResult(EventBase eb)
        {
            // The event value must be a boxed bool, or the unboxing throws.
            if ((bool)eb.eventValue)
            {
                lblChangePwdMessage.text = "密码更新成功";
            }
            else
            {
                lblChangePwdMessage.text = "密码更新失败";
            }
        }
        /// <summary>
        /// 事件分发
        /// </summary>
        void Update()
        {
            // The event handlers registered in Start are reached through this dispatcher, which
            // this scene ticks once per frame.
            EventDispatcher.Instance().OnTick();
        }

        void OnGUI()
        {
            if (!AppConst.IsPhoneClient)
            {
                // Draws a 100 by 30 label centered horizontally, 20 pixels from the bottom of the
                // screen, showing the latest outMsg.
                GUI.Label(new Rect(Screen.width / 2 - 50, Screen.height - 20, 100, 30), GameSettings.outMsg);
            }
        }
        /// <summary>
        /// 登陆游戏
        /// </summary>
        public void OnLogin()
        {
            Debug.Log("登陆:" + Game.isConnected);
            // Returns silently when offline, with no message to the player.
            if (!Game.isConnected) { return; }
            if (!ischeckVersion)
            {
                GameSettings.outMsg = "客户端版本未验证！开始重新验证...";
                return;
            }
                string username = userName.text;
                string password = userPwd.text;
                GameSettings.outMsg = string.Empty;
                // Only empty strings are rejected; a field of spaces counts as filled.
                if (username != string.Empty && password != string.Empty)
                {
                    Components.Entities.Users user = new Components.Entities.Users();
                    user.Uemail = username;
                    user.Upwd = password;
                    // The request is sent before the remember-me settings are handled below, so
                    // the save happens whatever the server answers.
                    Game.SendMessage(Operations.UserLogin(user));
                    GameSettings.uemail = username;
                    GameSettings.pwd = password;
                    // The button stays hidden until OnLoginFalse brings it back; on success the
                    // scene changes instead.
                    btnLogin.SetActive(false);
                    //show loading
                    ShowLoading();

                    //是否记住账号密码
                    if (remanberName != null)
                    {
                        if (remanberName.isOn)
                        {
                            GameSettings.isRemanberName = true;
                        }
                        else
                        {
                            // When remember is off, the saved file gets empty credentials.
                            GameSettings.isRemanberName = false;
                            GameSettings.uemail = string.Empty;
                            GameSettings.pwd = string.Empty;
                        }
                        GameSettings.SaveXMLSettings();
                        // The typed credentials are put back in memory after saving, so the
                        // running session still has them even when they were not written to disk.
                        GameSettings.uemail = username;
                        GameSettings.pwd = password;
                    }
                }
                else
                {
                GameSettings.outMsg = "账号密码不能为空";
            }

        }
        /// <summary>
        /// 显示创建账号界面
        /// </summary>
        public void OnCreateNewUser()
        {
            if (createUserUI == null) { return; }
            loginUI.SetActive(false);
            createUserUI.SetActive(true);
        }
        /// <summary>
        /// 创建新账户
        /// </summary>
        public void OnCreateNewUserSubmit()
        {
            // Like OnLogin, this does nothing while disconnected.
            if (!Game.isConnected) { return; }
            if (createUserName.text == string.Empty)
            {
                GameSettings.outMsg = "账号需要填写";
                lblCreateMessage.text = "账号需要填写！";
                return;
            }
            if (createUserPwd.text == string.Empty)
            {
                GameSettings.outMsg = "密码需要填写";
                lblCreateMessage.text = "密码需要填写！";
                return;
            }
            // Checked only after both fields are filled; a failed check reports the error in three
            // places: log, outMsg and the panel label.
            if (createUserPwd.text != createUserComfirmPwd.text)
            {
                Debug.Log("两次密码不一致");
                GameSettings.outMsg = "两次密码不一致";
                lblCreateMessage.text = "两次密码不一致！";
                return;
            }
            Components.Entities.Users user = new Components.Entities.Users();
            user.Uemail = createUserName.text;
            user.Upwd = createUserPwd.text;
            // The trimmed referral code is stored in Ustate only if it parses as an int. For
            // example, " 42 " gives 42, while "abc" is dropped without an error.
            if (txtTuijian.text.Trim() != string.Empty)
            {
                int tuijian;
                if (int.TryParse(txtTuijian.text.Trim(), out tuijian))
                {
                    user.Ustate = tuijian;
                }
            }
            // Stored before sending, so GameSettings already holds the new account even if
            // creation fails.
            GameSettings.uemail = createUserName.text;
            GameSettings.pwd = createUserPwd.text;
            Game.SendMessage(Operations.CreateNewUser(user));
            // Hidden to block repeat submits until OnCreateUserSucess or OnCreateUserFalse shows
            // it again.
            btnCreateUser.SetActive(false);
        }
        public void OnCreateNewUserClose()
        {
            loginUI.SetActive(true);
            createUserUI.SetActive(false);
        }

        /// <summary>
        /// 显示修改密码界面
        /// </summary>
        public void ShowChangePwdUI()
        {
            // Opens over the login panel without hiding it, unlike the create-account flow.
            changePwdUI.SetActive(true);
        }

        /// <summary>
        /// 隐藏修改密码
        /// </summary>
        public void HideChangePwdUI()
        {
            changePwdUI.SetActive(false);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public void ChangePwdSubmit()
        {
            // Unlike account creation, the fields are sent as typed, with no connection, empty or
            // match checks here; the outcome arrives through ChangePwdResult.
            Components.Entities.Users user = new Components.Entities.Users();
            user.Uemail = cuserName.text;
            user.Upwd = cuserPwd.text;
            user.RePwd = creuserPwd.text;
            Game.SendMessage(Operations.ChangeUserPwd(user));
        }

        /// <summary>
        /// 关闭广播界面
        /// </summary>
        public void HideBroadCastUI()
        {
            // The listener on btnCloseBroadCast is only added if that object was found, but this
            // method assumes broadCastUI was found too.
            broadCastUI.SetActive(false);
        }

    }
}
