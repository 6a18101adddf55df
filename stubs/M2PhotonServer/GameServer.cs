// A stand-in for the game server "M2PhotonServer", not rebuilt: the TCP side, one thread per client, speaking the
// frames of the Photon replacement (stubs/Photon). Tests start it in-process: new GameServer().Start().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Components.Entities;
using Components.Enumerations;
using ExitGames.Client.Photon;
using ProtoBuf;

namespace M2PhotonServer
{
    public class GameServer
    {
        /// <summary>One connected client; Account is the Users it logged in with.</summary>
        private class Client
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public Users Account;

            public void Send(PhotonFrame frame)
            {
                try
                {
                    lock (this)
                    {
                        PhotonCodec.Write(Stream, frame);
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    Tcp.Close();
                }
            }
        }

        private readonly List<Client> clients = new List<Client>();
        private TcpListener listener;

        public GameServer()
        {
            World = new World();
        }

        public World World { get; private set; }

        public int Port { get; private set; }

        /// <summary>Listens on ip:port (port 0 picks a free one) and serves each client on its own thread.</summary>
        public void Start(string hostPort = "127.0.0.1:0")
        {
            int colon = hostPort.LastIndexOf(':');
            string host = colon < 0 ? hostPort : hostPort.Substring(0, colon);
            int port = colon < 0 ? 5055 : int.Parse(hostPort.Substring(colon + 1));
            listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread accept = new Thread(AcceptClients);
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>Closes every client connection (the server keeps listening).</summary>
        public void DropClients()
        {
            lock (clients)
            {
                foreach (Client client in clients)
                {
                    client.Tcp.Close();
                }
                clients.Clear();
            }
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Stop();
            }
            DropClients();
        }

        private void AcceptClients()
        {
            while (true)
            {
                Client client = new Client();
                try
                {
                    client.Tcp = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                client.Tcp.NoDelay = true;
                client.Stream = client.Tcp.GetStream();
                lock (clients)
                {
                    clients.Add(client);
                }
                Thread serve = new Thread(() => Serve(client));
                serve.IsBackground = true;
                serve.Start();
            }
        }

        private void Serve(Client client)
        {
            try
            {
                PhotonFrame frame;
                while ((frame = PhotonCodec.Read(client.Stream)) != null)
                {
                    if (frame.Kind == PhotonFrame.Request)
                    {
                        Answer(client, frame);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidDataException)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Tcp.Close();
            }
        }

        /// <summary>Runs the operation on the world and answers with a response of the same code (key 0: the answer).</summary>
        private void Answer(Client client, PhotonFrame request)
        {
            PhotonFrame response = new PhotonFrame();
            response.Kind = PhotonFrame.Response;
            response.Code = request.Code;
            response.Parameters = new Dictionary<byte, object>();
            object arg;
            request.Parameters.TryGetValue(0, out arg);
            object answer = null;
            PhotonFrame push = null;
            try
            {
                lock (World)
                {
                    answer = Run(client, (OperationCode)request.Code, arg, out push);
                }
            }
            catch (Exception e)
            {
                response.ReturnCode = -1;
                response.DebugMessage = e.GetType().Name + ": " + e.Message;
            }
            OperationCode code = (OperationCode)request.Code;
            if ((code == OperationCode.UserLogin || code == OperationCode.CreateNewUser) && answer == null)
            {
                response.ReturnCode = 1;
            }
            if (answer != null)
            {
                response.Parameters[0] = answer;
            }
            client.Send(response);
            if (push != null && code == OperationCode.SpeakBroadCast)
            {
                List<Client> others;
                lock (clients)
                {
                    others = clients.FindAll(c => c != client);
                }
                foreach (Client other in others)
                {
                    other.Send(push);
                }
            }
            else if (push != null)
            {
                client.Send(push);
            }
        }

        private object Run(Client client, OperationCode code, object arg, out PhotonFrame push)
        {
            push = null;
            World w = World;
            switch (code)
            {
                case OperationCode.CheckVersion:
                    return w.CheckVersion(Convert.ToString(arg));
                case OperationCode.UserLogin:
                    Users account = w.UserLogin(Read<Users>(arg));
                    client.Account = account ?? client.Account;
                    return Pack(account);
                case OperationCode.CreateNewUser:
                    return Pack(w.CreateNewUser(Read<Users>(arg)));
                case OperationCode.ChangeUserPwd:
                    return w.ChangeUserPwd(Read<Users>(arg));
                case OperationCode.GetUserHumData:
                    return Pack(w.GetUserHumData(Read<HumInfo>(arg)));
                case OperationCode.GetOtherUserHumData:
                    return Pack(w.GetOtherUserHumData(Read<HumInfo>(arg)));
                case OperationCode.GetOtherUserDressInfo:
                    return Pack(w.GetOtherUserDressInfo(Read<HumDataIndex>(arg)));
                case OperationCode.GetUserPackageInfo:
                    return Pack(w.GetUserPackageInfo(Read<HumDataIndex>(arg)));
                case OperationCode.GetUserDressInfo:
                    return Pack(w.GetUserDressInfo(Read<HumDataIndex>(arg)));
                case OperationCode.UseItem:
                    return Pack(w.UseItem(Read<HumItems>(arg)));
                case OperationCode.DressItem:
                    return Pack(w.DressItem(Read<HumItems>(arg)));
                case OperationCode.DressOutItem:
                    return Pack(w.DressOutItem(Read<HumItems>(arg)));
                case OperationCode.SoldItem:
                    return Pack(w.SoldItem(Read<HumItems>(arg)));
                case OperationCode.BuyItemInShop:
                    return Pack(w.BuyItemInShop(Read<HumItems>(arg)));
                case OperationCode.AutoSellItems:
                    return Pack(w.AutoSellItems(Read<HumDataIndex>(arg)));
                case OperationCode.GetUserStoreInfo:
                    return Pack(w.GetUserStoreInfo(Convert.ToInt32(arg)));
                case OperationCode.PutItemInStore:
                    return Pack(w.PutItemInStore(Read<HumItems>(arg)));
                case OperationCode.PutItemOutStore:
                    return Pack(w.PutItemOutStore(Read<HumItems>(arg)));
                case OperationCode.GetShopInfo:
                    return Pack(w.GetShopInfo(Convert.ToInt32(arg)));
                case OperationCode.GetSkillList:
                    return Pack(w.GetSkillList(Read<HumDataIndex>(arg)));
                case OperationCode.UseSkill:
                    return Pack(w.UseSkill(Read<HumMagicIndex>(arg)));
                case OperationCode.GetTopLevelHumData:
                    return Pack(w.GetTopLevelHumData());
                case OperationCode.GetTopJJCHumData:
                    return Pack(w.GetTopJJCHumData());
                case OperationCode.GetMonsterInMap:
                    return Pack(w.GetMonsterInMap(Read<MonsterInMap>(arg)));
                case OperationCode.FightWithMonster:
                    return Pack(w.FightWithMonster(Read<HumFightMonster>(arg)));
                case OperationCode.FightWithHum:
                    return Pack(w.FightWithHum(Read<HumFightHum>(arg)));
                case OperationCode.EnterTower:
                    return Pack(w.EnterTower(Read<Tower>(arg)));
                case OperationCode.DigMineral:
                    return Pack(w.DigMineral(Read<HumDataIndex>(arg)));
                case OperationCode.MakeItem:
                    return Pack(w.MakeItem(Read<HumItems>(arg)));
                case OperationCode.MakeFly:
                    return w.MakeFly(Read<MakeFly>(arg));
                case OperationCode.MakeBook:
                    return w.MakeBook(Convert.ToInt32(arg));
                case OperationCode.MakeEquip:
                    return w.MakeEquip(Convert.ToInt32(arg));
                case OperationCode.ChangeLuckItem:
                    return w.ChangeLuckItem(Read<HumItems>(arg));
                case OperationCode.PowerEquipItem:
                    return w.PowerEquipItem(Read<HumItems>(arg));
                case OperationCode.HumSign:
                    return w.HumSign(Read<HumSign>(arg));
                case OperationCode.CheckCDK:
                    bool charged = w.CheckCDK(Read<CDK>(arg), client.Account);
                    if (charged && client.Account != null)
                    {
                        push = Event(OperationCode.CheckCDK, Pack(client.Account));
                    }
                    return charged;
                case OperationCode.GetSaleListTotalCount:
                    return w.GetSaleListTotalCount(Convert.ToInt32(arg));
                case OperationCode.GetSaleList:
                    return Pack(w.GetSaleList(Read<SaleType>(arg)));
                case OperationCode.PutItemInSale:
                    w.PutItemInSale(Read<Sale>(arg));
                    return null;
                case OperationCode.BuySaleItem:
                    w.BuySaleItem(Read<Sale>(arg));
                    return null;
                case OperationCode.CancleSaleItem:
                    w.CancleSaleItem(Read<Sale>(arg));
                    return null;
                case OperationCode.AutoFight:
                    w.AutoFight(Read<AutoFight>(arg));
                    return null;
                case OperationCode.SaveItemClearSettings:
                    w.SaveItemClearSettings(Read<ItemClearSettings>(arg));
                    return null;
                case OperationCode.GetAutoFightResult:
                    return w.GetAutoFightResult(Convert.ToString(arg));
                case OperationCode.GetSystemMassage:
                    return w.GetSystemMassage();
                case OperationCode.SpeakBroadCast:
                    push = Event(OperationCode.SpeakBroadCast, Read<Speak>(arg).SpeakContent);
                    return null;
                default:
                    throw new InvalidOperationException("Unknown operation " + (byte)code);
            }
        }

        private static PhotonFrame Event(OperationCode code, object value)
        {
            PhotonFrame frame = new PhotonFrame();
            frame.Kind = PhotonFrame.Event;
            frame.Code = (byte)code;
            frame.Parameters = new Dictionary<byte, object>();
            frame.Parameters[0] = value;
            return frame;
        }

        private static T Read<T>(object arg)
        {
            return Serializer.Deserialize<T>(new MemoryStream((byte[])arg ?? new byte[0]));
        }

        private static byte[] Pack<T>(T value)
        {
            if (value == null)
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, value);
            return stream.ToArray();
        }
    }
}
