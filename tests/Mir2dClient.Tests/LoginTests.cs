/*
 * Exercises the login scene each Session loads: the version message, account creation and its
 * refusals, login success and failure, remembered credentials, password change, server choice and
 * the loading spinner. A successful login is seen as the host's log line for loading the character
 * select scene; server-side results are read from s.World.Users.
 */
using System.Linq;
using SimpleFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mir2dClient.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginSceneStartsWithItsSystemMessageAndTheSocketClient()
        {
            using (Session s = new Session())
            {
                // The login scene sets the version text as it starts; Session has already waited
                // for the connection.
                Assert.Contains("当前版本:V1.6.0", Session.Text("lblSystemMessage"));
                // SingleOrDefault throws if the socket object carries more than one Game and
                // NotNull fails on none, so exactly one is required.
                Assert.NotNull(GameObject.Find("SocketClient(Clone)").GetComponents<Game>().SingleOrDefault());
            }
        }

        [Fact]
        public void CreatedAccountLogsInAndAWrongPasswordIsRefused()
        {
            using (Session s = new Session())
            {
                s.Do("click createUser", "type txtUserName alice", "type txtUserPwd pw1", "type txtUserConfirmPwd pw1", "click btnUserSubmit");
                s.Until(() => GameSettings.outMsg == "创建用户成功");

                // A wrong password hides the submit button while the answer is awaited; it shows
                // again once the login is refused.
                s.Do("type userName alice", "type userPwd wrong", "click loginSubmit");
                Assert.False(Session.Active("loginSubmit"));
                s.Until(() => Session.Active("loginSubmit"));

                s.Do("type userPwd pw1", "click loginSubmit");
                // Success is the host logging the load of the character select scene.
                s.Until(() => Host.Lines.Contains("LoadLevel: GameSelCharactorPhone"));
                Assert.Equal("alice", GameSettings.User.Uemail);
            }
        }

        [Fact]
        public void RememberedAccountAndPasswordAreFilledInNextTime()
        {
            using (Session s = new Session())
            {
                s.Do("toggle ToggleRemanberName on", "type userName test", "type userPwd 123456", "click loginSubmit");
                s.Until(() => Host.Lines.Contains("LoadLevel: GameSelCharactorPhone"));
                // The remembered values are wiped from memory before reloading, so the filled
                // fields must come from saved storage.
                GameSettings.isRemanberName = false;
                GameSettings.uemail = GameSettings.pwd = null;

                s.Player.LoadScene(0);
                s.Frames(0.1f);
                Assert.Equal("test", GameObject.Find("userName").GetComponent<InputField>().text);
                Assert.Equal("123456", GameObject.Find("userPwd").GetComponent<InputField>().text);
                Assert.True(GameObject.Find("ToggleRemanberName").GetComponent<Toggle>().isOn);
            }
        }

        [Fact]
        public void NewAccountKeepsItsReferralCode()
        {
            using (Session s = new Session())
            {
                s.Do("click createUser", "type txtUserName bob", "type txtUserPwd pw", "type txtUserConfirmPwd pw", "type txtTuijian 42", "click btnUserSubmit");
                s.Until(() => GameSettings.outMsg == "创建用户成功");
                // The referral code typed as 42 is stored in the new user's Ustate.
                Assert.Equal(42, s.World.Users.Single(u => u.Uemail == "bob").Ustate);
            }
        }

        [Fact]
        public void PasswordIsChanged()
        {
            using (Session s = new Session())
            {
                s.Do("click btnchangePwd");
                Assert.True(Session.Active("changePwd"));
                s.Do("type txtCUserName test", "type txtCUserPwd new1", "type txtCUserConfirmPwd new1", "click btnCUserSubmit");
                s.Until(() => Session.Text("lblChangeCreateMessage") == "密码更新成功");
                // The server record holds the new password as typed.
                Assert.Equal("new1", s.World.Users.Single(u => u.Uemail == "test").Upwd);
            }
        }

        [Fact]
        public void ChosenServerIsConnectedAgain()
        {
            using (Session s = new Session())
            {
                ExitGames.Client.Photon.PhotonPeer before = Game.peer;
                // Choosing index 1 switches AppConst.ServerName, drops the connection at once and
                // reconnects through a new peer object.
                s.Do("choose ddlServerPhonePanel 1");
                Assert.Equal("M2PhotonServer2", AppConst.ServerName);
                Assert.False(Game.isConnected);
                s.Until(() => Game.isConnected);
                Assert.NotSame(before, Game.peer);
            }
        }

        [Fact]
        public void LoadingImageTurnsWhileTheLoginIsAnswered()
        {
            using (Session s = new Session())
            {
                Image loading = GameObject.Find("loading").GetComponent<Image>();
                Assert.False(loading.enabled);
                // The spinner checks run inside the World's lock; once it is released the refusal
                // arrives and the image is expected to hide.
                lock (s.World)
                {
                    s.Do("type userName test", "type userPwd wrong", "click loginSubmit");
                    // fillAmount read before 0.2 s of frames must differ afterwards, showing the
                    // spinner turned.
                    float start = loading.fillAmount;
                    s.Frames(0.2f);
                    Assert.True(loading.enabled);
                    Assert.NotEqual(start, loading.fillAmount);
                }
                s.Until(() => !loading.enabled);
            }
        }

        [Fact]
        public void LoginIsRefusedWithEmptyFieldsOrBeforeTheVersionCheck()
        {
            using (Session s = new Session())
            {
                // A blank password is refused on the client: the message is set at once and the
                // submit button stays visible.
                s.Do("type userName test", "type userPwd ", "click loginSubmit");
                Assert.Equal("账号密码不能为空", GameSettings.outMsg);
                Assert.True(Session.Active("loginSubmit"));

                // Waiting only 0.1 s after the reload, short of the 0.5 s Session waits, leaves
                // the version unchecked, so the login starts re-verification instead.
                s.Player.LoadScene(0);
                s.Frames(0.1f);
                s.Do("type userName test", "type userPwd 123456", "click loginSubmit");
                Assert.Equal("客户端版本未验证！开始重新验证...", GameSettings.outMsg);
                s.Frames(0.3f);
                Assert.DoesNotContain("LoadLevel: GameSelCharactorPhone", Host.Lines);
            }
        }

        [Fact]
        public void AccountCreationRefusals()
        {
            using (Session s = new Session())
            {
                // Each refusal is checked right after the click; only the last, a name the
                // existing test account holds, needs the server.
                s.Do("click createUser", "type txtUserName ", "type txtUserPwd pw", "click btnUserSubmit");
                Assert.Equal("账号需要填写！", Session.Text("lblCreateMessage"));
                s.Do("type txtUserName carol", "type txtUserPwd ", "click btnUserSubmit");
                Assert.Equal("密码需要填写！", Session.Text("lblCreateMessage"));
                s.Do("type txtUserPwd pw", "type txtUserConfirmPwd px", "click btnUserSubmit");
                Assert.Equal("两次密码不一致！", Session.Text("lblCreateMessage"));
                s.Do("type txtUserName test", "type txtUserConfirmPwd pw", "click btnUserSubmit");
                s.Until(() => Session.Text("lblCreateMessage") == "创建账号失败，请更换账号名！");
                // The world still holds just its one starting user.
                Assert.Single(s.World.Users);
            }
        }
    }
}
