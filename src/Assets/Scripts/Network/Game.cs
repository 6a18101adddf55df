/*
 * Owns the client's single Photon connection and turns server traffic into named events. Start
 * keeps the object across scene loads and connects. Every frame, Update lets the peer send and
 * deliver its queued traffic, and while no connection is up it starts a fresh attempt every
 * ReConnectSeconds. Each new connection first sends CheckVersion. Replies and pushes arrive on the
 * main thread through the IPhotonPeerListener callbacks. There the protobuf payload under key 0 is
 * decoded, many results are first saved in GameSettings, and EventDispatcher then passes them on
 * under a fixed name.
 */
using System.Collections.Generic;
using System.IO;
using Components.Entities;
using Components.Enumerations;
using ExitGames.Client.Photon;
using ProtoBuf;
using SimpleFramework;
using UnityEngine;

/// <summary>
/// 网络连接：挂在SocketClient预设上，连接服务器，接收应答和推送，存入GameSettings并分发事件
/// </summary>
public class Game : MonoBehaviour, IPhotonPeerListener
{
    /// <summary>
    /// Sent in the CheckVersion request on every new connection.
    /// </summary>
    public const string Version = "1.6.0";
    /// <summary>
    /// 断线后重连的间隔秒数
    /// </summary>
    private const float ReConnectSeconds = 3;
    public static Game instance;
    /// <summary>
    /// Static, and replaced by each Connect. SendMessage writes to whichever peer is current.
    /// </summary>
    public static PhotonPeer peer;
    public static bool isConnected = false;
    /// <summary>
    /// Becomes true from the second successful connection on. Nothing in this class sets it back to
    /// false.
    /// </summary>
    public static bool hasReConnected = false;
    private bool wasConnected = false;
    /// <summary>
    /// The Time.time before which Update will not start another attempt. Connect moves it
    /// ReConnectSeconds ahead.
    /// </summary>
    private float nextConnectTime;

    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        Connect();
    }

    void Update()
    {
        // Service sends queued operations and delivers incoming responses, events and status
        // changes. Every listener callback below therefore runs inside this call, on the main
        // thread.
        peer.Service();
        // A failed or dropped connection is retried here. For example, a Connect at t=10 sets
        // nextConnectTime to 13. If isConnected is still false at t=13, a new peer replaces the
        // old one, even if that attempt is still pending.
        if (!isConnected && Time.time >= nextConnectTime)
        {
            Connect();
        }
    }

    private void Connect()
    {
        // Set first, so the next attempt waits ReConnectSeconds whatever happens to this one.
        nextConnectTime = Time.time + ReConnectSeconds;
        if (peer != null)
        {
            // The old peer is disconnected so that its connection does not stay open beside the
            // new one.
            peer.Disconnect();
        }
        peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
        peer.Connect(AppConst.ServerAddress, AppConst.ServerName);
    }

    /// <summary>
    /// 切换服务器后重新连接
    /// </summary>
    public void ReConnectedToServer()
    {
        // Clearing the flag first means that if this attempt fails, Update keeps retrying it.
        isConnected = false;
        Connect();
    }

    /// <summary>
    /// Operations go out reliably, through OpCustom's third argument. A request made before the
    /// first Connect is dropped, because peer is still null.
    /// </summary>
    public static void SendMessage(OperationRequest request)
    {
        if (peer != null)
        {
            peer.OpCustom(request.OperationCode, request.Parameters, true);
        }
    }

    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log(message);
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        if (statusCode == StatusCode.Connect)
        {
            // The first connection leaves hasReConnected false. Any later one, after a drop or a
            // ReConnectedToServer, sets it to true. CheckVersion is the first operation sent on
            // every connection.
            isConnected = true;
            if (wasConnected)
            {
                hasReConnected = true;
            }
            wasConnected = true;
            SendMessage(Operations.CheckVersion(Version));
        }
        else if (statusCode == StatusCode.Disconnect)
        {
            // Only the Connect and Disconnect codes change the flag; other status codes leave it
            // as it was. Once the flag is false, Update reconnects at the first frame at or past
            // nextConnectTime.
            isConnected = false;
        }
        Debug.Log("连接状态：" + statusCode);
    }

    /// <summary>
    /// Server pushes reuse operation codes. A SpeakBroadCast event carries its content undecoded. A
    /// CheckCDK event carries the protobuf-encoded account. Any other event code is ignored.
    /// </summary>
    public void OnEvent(EventData eventData)
    {
        switch ((OperationCode)eventData.Code)
        {
            case OperationCode.SpeakBroadCast:
                Dispatch("OnOnGetBroadCastMassageCallback", eventData[0]);
                break;
            case OperationCode.CheckCDK:
                Dispatch("OnGetUserDataResult", Decode<Users>(eventData[0]));
                break;
        }
    }

    public void OnOperationResponse(OperationResponse response)
    {
        object value = response[0];
        switch ((OperationCode)response.OperationCode)
        {
            case OperationCode.CheckVersion:
                // The reply is cast to bool, which picks the event name; the same value travels as
                // the argument.
                Dispatch((bool)value ? "CheckVersionSucess" : "CheckVersionFalse", value);
                break;
            case OperationCode.UserLogin:
                // A ReturnCode of 0 means success. Otherwise the server's DebugMessage text
                // becomes the event argument instead of an account.
                if (response.ReturnCode == 0)
                {
                    Dispatch("OnLoginSucess", Decode<Users>(value));
                }
                else
                {
                    Dispatch("OnLoginFalse", response.DebugMessage);
                }
                break;
            case OperationCode.CreateNewUser:
                Dispatch(response.ReturnCode == 0 ? "OnCreateUserSucess" : "OnCreateUserFalse", response.DebugMessage);
                break;
            case OperationCode.ChangeUserPwd:
                Dispatch("OnChangePwdResult", value);
                break;
            case OperationCode.GetUserHumData:
                GameSettings.humData = Decode<HumData>(value);
                // The character's index is also copied to GameSettings.humDataIdx, alongside the
                // decoded data.
                GameSettings.humDataIdx = GameSettings.humData.nIdx;
                Dispatch("OnGetHumDataEventCallback", GameSettings.humData);
                break;
            case OperationCode.GetOtherUserHumData:
                GameSettings.otherHumData = Decode<HumData>(value);
                Dispatch("OnGetOtherHumData", GameSettings.otherHumData);
                break;
            case OperationCode.GetOtherUserDressInfo:
                GameSettings.otherHumDressList = Decode<List<HumItems>>(value);
                Dispatch("OnGetOtherDressItemsEventCallback", GameSettings.otherHumDressList);
                break;
            case OperationCode.GetUserPackageInfo:
                GameSettings.humPackageList = Decode<List<HumItems>>(value);
                Dispatch("OnGetPackageItemsEventCallback", GameSettings.humPackageList);
                break;
            case OperationCode.GetUserDressInfo:
                GameSettings.humDressList = Decode<List<HumItems>>(value);
                Dispatch("OnGetDressItemsEventCallback", GameSettings.humDressList);
                break;
            case OperationCode.UseItem:
            case OperationCode.DressItem:
            case OperationCode.DressOutItem:
            case OperationCode.SoldItem:
            case OperationCode.BuyItemInShop:
            case OperationCode.AutoSellItems:
                // These six item operations answer with the same item list and share one event.
                // Unlike the lookups below, this list is not stored in GameSettings, so handlers
                // receive it only as the argument.
                Dispatch("OnGetPackageAndDressItemsEventCallback", Decode<List<HumItems>>(value));
                break;
            case OperationCode.GetUserStoreInfo:
            case OperationCode.PutItemInStore:
            case OperationCode.PutItemOutStore:
                // Query, put-in and take-out all answer with the full store contents, which
                // replace GameSettings.humStoreList.
                GameSettings.humStoreList = Decode<List<HumItems>>(value);
                Dispatch("OnGetStoreItemsEventCallback", GameSettings.humStoreList);
                break;
            case OperationCode.GetShopInfo:
                GameSettings.shopItemsList = Decode<List<HumItems>>(value);
                Dispatch("OnGetShopItemsEventCallback", GameSettings.shopItemsList);
                break;
            case OperationCode.GetSkillList:
            case OperationCode.UseSkill:
                // UseSkill answers with the whole skill list, and is handled the same way as the
                // list query.
                GameSettings.humSkillList = Decode<List<HumMagic>>(value);
                Dispatch("OnGetSkillListEventCallback", GameSettings.humSkillList);
                break;
            case OperationCode.GetTopLevelHumData:
                GameSettings.topLevelHumData = Decode<List<HumData>>(value);
                Dispatch("OnGetTopHumDataEventCallback", GameSettings.topLevelHumData);
                break;
            case OperationCode.GetTopJJCHumData:
                // Writes the same GameSettings.topLevelHumData as the level ranking, so that field
                // holds whichever list answered last.
                GameSettings.topLevelHumData = Decode<List<HumData>>(value);
                Dispatch("OnGetJJCListEventCallback", GameSettings.topLevelHumData);
                break;
            case OperationCode.GetMonsterInMap:
                GameSettings.monsterList = Decode<List<MonsterInMap>>(value);
                Dispatch("OnGetMonsterInMapEventCallback", GameSettings.monsterList);
                break;
            case OperationCode.FightWithMonster:
            case OperationCode.FightWithHum:
            case OperationCode.EnterTower:
                List<FightMessage> fight = Decode<List<FightMessage>>(value);
                // An empty fight list raises the continue event instead of the fight-message
                // event, with the empty list as its argument.
                Dispatch(fight.Count > 0 ? "OnGetFightMessageEventCallback" : "OnGetContinueFightEventCallback", fight);
                break;
            case OperationCode.DigMineral:
                Dispatch("OnGetMineralEventCallback", Decode<Items>(value));
                break;
            case OperationCode.MakeItem:
                Dispatch("OnGetMakeItemResultEventCallback", Decode<HumItems>(value));
                break;
            case OperationCode.MakeFly:
                Dispatch("OnGetMakeFlyResult", value);
                break;
            case OperationCode.MakeBook:
                Dispatch("OnGetMakeBookResult", value);
                break;
            case OperationCode.MakeEquip:
                Dispatch("OnGetMakeEquipResult", value);
                break;
            case OperationCode.ChangeLuckItem:
                Dispatch("OnChangeLuckResult", value);
                break;
            case OperationCode.PowerEquipItem:
                Dispatch("OnPowerEquipItemResult", value);
                break;
            case OperationCode.HumSign:
                Dispatch("OnGetSignResult", value);
                break;
            case OperationCode.CheckCDK:
                Dispatch("OnGetCDKResult", value);
                break;
            case OperationCode.GetSaleListTotalCount:
                Dispatch("OnGetSaleListCountResult", value);
                break;
            case OperationCode.GetSaleList:
                Dispatch("OnGetSaleListResult", Decode<List<Sale>>(value));
                break;
            case OperationCode.GetAutoFightResult:
                Dispatch("OnGetAutoFightResultEventCallback", value);
                break;
            case OperationCode.GetSystemMassage:
                Dispatch("OnOnGetBroadCastMassageCallback", value);
                break;
        }
    }

    private static void Dispatch(string eventName, object value)
    {
        EventDispatcher.Instance().DispatchEvent(eventName, value);
    }

    /// <summary>
    /// A payload that is not a byte array, including null, decodes to null instead of throwing; a
    /// bool reply passed here, for example, yields null. A byte array is read whole by protobuf-net
    /// as T.
    /// </summary>
    private static T Decode<T>(object value) where T : class
    {
        byte[] bytes = value as byte[];
        if (bytes == null)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return Serializer.Deserialize<T>(stream);
        }
    }
}
