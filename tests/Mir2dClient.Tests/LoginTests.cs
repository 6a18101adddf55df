using System.Linq;
using UnityEngine;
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
                Assert.Contains("当前版本:V1.6.0", Session.Text("lblSystemMessage"));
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

                s.Do("type userName alice", "type userPwd wrong", "click loginSubmit");
                Assert.False(GameObject.Find("loginSubmit").activeSelf);
                s.Until(() => GameObject.Find("loginSubmit").activeSelf);

                s.Do("type userPwd pw1", "click loginSubmit");
                s.Until(() => Host.Lines.Contains("LoadLevel: GameSelCharactorPhone"));
                Assert.Equal("alice", GameSettings.User.Uemail);
            }
        }
    }
}
