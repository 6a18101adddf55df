// A stand-in for the game server "M2PhotonServer", not rebuilt: the in-memory world, seeded in code, and its jobs.
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Entities;
using Components.Enumerations;

namespace M2PhotonServer
{
    /// <summary>
    /// The game's data and one method per operation. GameServer calls them under lock (World); a test may read
    /// and set every list and figure. Items owned by characters are HumItems with StoreWhere 0 (package),
    /// 1..14 (worn in that slot) or -1 (store); an item on sale lives only in its Sale.
    /// </summary>
    public partial class World
    {
        public const string Version = "1.6.0";
        public const string WizardName = "法神小雪";
        public const string TaoistName = "道尊青云";

        public List<Users> Users = new List<Users>();
        public List<HumData> Characters = new List<HumData>();
        public List<Items> Items = new List<Items>();
        public List<HumItems> HumItems = new List<HumItems>();
        public List<Magic> Magics = new List<Magic>();
        public List<HumMagic> HumMagics = new List<HumMagic>();
        public List<Monster> Monsters = new List<Monster>();
        public List<MonsterInMap> MonsterInMaps = new List<MonsterInMap>();
        public List<Tower> Towers = new List<Tower>();
        public List<Sale> Sales = new List<Sale>();
        public List<CDK> Cards = new List<CDK>();
        public List<AutoFight> AutoFights = new List<AutoFight>();
        public List<ItemClearSettings> ItemClearSettings = new List<ItemClearSettings>();
        public string SystemMessage = "欢迎来到传奇世界，祝你游戏愉快！";
        public Random Random = new Random();

        private int lastId = 1000;
        private int lastSaleId;

        public World()
        {
            SeedItems();
            SeedMagics();
            SeedMonsters();
            foreach (Items kind in Items)
            {
                kind.Source = kind.ItemID;
                kind.Looks = kind.ItemID;
            }
            Users.Add(new Users { Userid = 1, Uemail = "test", Upwd = "123456", Uaddtime = DateTime.Now });

            HumData wizard = NewHum(WizardName, 1, false, 30);
            wizard.nPKPoint = 120;
            Wear(wizard, "魔杖");
            Wear(wizard, "魔法长袍");
            Learn(wizard, "火球术").IsInUse = 1;

            HumData taoist = NewHum(TaoistName, 2, true, 25);
            taoist.nPKPoint = 80;
            Wear(taoist, "银蛇");
            Wear(taoist, "灵魂战衣");
            Learn(taoist, "灵魂火符").IsInUse = 1;

            HumItems necklace = GiveItem(taoist.nIdx, FindItem("金项链"), 1);
            necklace.DC = 1;
            PutItemInSale(new Sale { HumItems = necklace, Diamond = 20, Saler = TaoistName });
        }

        // ---- seeding ----

        private void SeedItems()
        {
            Items.AddRange(new[]
            {
                new Items { ItemID = 1, Name = "金创药(小量)", StdMode = 0, Price = 100, AC = 20 },
                new Items { ItemID = 2, Name = "魔法药(小量)", StdMode = 0, Price = 100, Mac = 20 },
                new Items { ItemID = 3, Name = "魔法石", StdMode = 7, Price = 300, AC = 50, Mac = 50 },
                new Items { ItemID = 4, Name = "金创药包", StdMode = 31, Price = 500, AC = 100 },
                new Items { ItemID = 5, Name = "金条", StdMode = 2, Price = 100000 },
                new Items { ItemID = 6, Name = "挂机卷", StdMode = 113, Price = 10000 },
                new Items { ItemID = 7, Name = "战神油", StdMode = 3, Stock = 10, DC = 5 },
                new Items { ItemID = 8, Name = "魔神油", StdMode = 3, Stock = 10, MC = 5 },
                new Items { ItemID = 9, Name = "道神油", StdMode = 3, Stock = 10, SC = 5 },
                new Items { ItemID = 10, Name = "体力强化剂", StdMode = 3, Stock = 10, AC = 50 },
                new Items { ItemID = 11, Name = "魔力强化剂", StdMode = 3, Stock = 10, Mac = 50 },
                new Items { ItemID = 12, Name = "防御油", StdMode = 3, Stock = 10, AC2 = 5 },
                new Items { ItemID = 13, Name = "魔防油", StdMode = 3, Stock = 10, Mac2 = 5 },
                new Items { ItemID = 386, Name = "双倍经验卷", StdMode = 3, Stock = 20 },
                new Items { ItemID = 398, Name = "祝福油", StdMode = 3, Stock = 20 },
                new Items { ItemID = 40, Name = "木剑", StdMode = 5, NeedLevel = 1, Price = 100, DC = 2, DC2 = 5 },
                new Items { ItemID = 41, Name = "匕首", StdMode = 5, NeedLevel = 1, Price = 200, DC = 1, DC2 = 6 },
                new Items { ItemID = 42, Name = "魔杖", StdMode = 6, NeedLevel = 20, Price = 5000, DC = 1, DC2 = 3, MC = 2, MC2 = 6 },
                new Items { ItemID = 43, Name = "银蛇", StdMode = 6, NeedLevel = 20, Price = 5000, DC = 1, DC2 = 4, SC = 2, SC2 = 5 },
                new Items { ItemID = 44, Name = "裁决之杖", StdMode = 17, NeedLevel = 30, Price = 20000, DC = 5, DC2 = 20 },
                new Items { ItemID = 50, Name = "布衣(男)", StdMode = 10, NeedLevel = 1, Price = 200, AC = 1, AC2 = 2 },
                new Items { ItemID = 51, Name = "布衣(女)", StdMode = 11, NeedLevel = 1, Price = 200, AC = 1, AC2 = 2 },
                new Items { ItemID = 52, Name = "灵魂战衣", StdMode = 10, NeedLevel = 22, Price = 8000, AC = 3, AC2 = 6, Mac = 1, Mac2 = 2 },
                new Items { ItemID = 53, Name = "魔法长袍", StdMode = 11, NeedLevel = 22, Price = 8000, AC = 3, AC2 = 5, Mac = 2, Mac2 = 3 },
                new Items { ItemID = 60, Name = "青铜头盔", StdMode = 15, NeedLevel = 10, Price = 1000, AC = 1, AC2 = 2 },
                new Items { ItemID = 61, Name = "魔法头盔", StdMode = 16, NeedLevel = 10, Price = 1000, Mac = 1, Mac2 = 2 },
                new Items { ItemID = 70, Name = "金项链", StdMode = 19, NeedLevel = 5, Price = 800, DC2 = 1 },
                new Items { ItemID = 71, Name = "传统项链", StdMode = 20, NeedLevel = 5, Price = 800, DC2 = 2 },
                new Items { ItemID = 72, Name = "灯笼项链", StdMode = 21, NeedLevel = 10, Price = 1500, MC2 = 2 },
                new Items { ItemID = 80, Name = "古铜戒指", StdMode = 22, NeedLevel = 5, Price = 800, DC2 = 1 },
                new Items { ItemID = 81, Name = "牛角戒指", StdMode = 23, NeedLevel = 10, Price = 1500, MC2 = 2 },
                new Items { ItemID = 90, Name = "小手镯", StdMode = 24, NeedLevel = 5, Price = 800, AC2 = 1 },
                new Items { ItemID = 91, Name = "铁手镯", StdMode = 26, NeedLevel = 5, Price = 800, AC2 = 1 },
                new Items { ItemID = 100, Name = "初级符文", StdMode = 25, Price = 100 },
                new Items { ItemID = 101, Name = "中级符文", StdMode = 25, Price = 200 },
                new Items { ItemID = 102, Name = "高级符文", StdMode = 25, Price = 300 },
                new Items { ItemID = 110, Name = "荣誉勋章", StdMode = 30, NeedLevel = 10, Price = 3000, AC2 = 1, Mac2 = 1 },
                new Items { ItemID = 120, Name = "布腰带", StdMode = 50, NeedLevel = 1, Price = 300, AC2 = 1 },
                new Items { ItemID = 121, Name = "布裤", StdMode = 51, NeedLevel = 1, Price = 300, AC2 = 1 },
                new Items { ItemID = 122, Name = "布鞋", StdMode = 52, NeedLevel = 1, Price = 300, AC2 = 1 },
                new Items { ItemID = 123, Name = "木盾", StdMode = 53, NeedLevel = 5, Price = 500, AC = 1, AC2 = 2 },
                new Items { ItemID = 124, Name = "天使之翼", StdMode = 54, NeedLevel = 20, Price = 10000, AC2 = 3, Mac2 = 3 },
                new Items { ItemID = 130, Name = "黑铁", StdMode = 43, Price = 500 },
                new Items { ItemID = 131, Name = "金矿", StdMode = 43, Price = 1000 },
                new Items { ItemID = 140, Name = "装备碎片", StdMode = 55, Price = 100 }
            });
        }

        private void SeedMagics()
        {
            Magics.AddRange(new[]
            {
                new Magic { MagicID = 3, MagicName = "基本剑术", Job = 0, NeedL1 = 1, L1Train = 50, NeedL2 = 5, L2Train = 100, NeedL3 = 9, L3Train = 200, Power = 1, MAXPower = 2, Descr = "提高命中和攻击" },
                new Magic { MagicID = 7, MagicName = "攻杀剑术", Job = 0, NeedL1 = 7, L1Train = 100, NeedL2 = 11, L2Train = 200, NeedL3 = 16, L3Train = 300, Spell = 2, Power = 3, MAXPower = 6, Descr = "一击重创敌人" },
                new Magic { MagicID = 12, MagicName = "刺杀剑术", Job = 0, NeedL1 = 22, L1Train = 200, NeedL2 = 24, L2Train = 300, NeedL3 = 26, L3Train = 400, Spell = 4, Power = 6, MAXPower = 10, Descr = "隔位刺杀" },
                new Magic { MagicID = 1, MagicName = "火球术", Job = 1, NeedL1 = 1, L1Train = 50, NeedL2 = 5, L2Train = 100, NeedL3 = 9, L3Train = 200, Spell = 3, Power = 4, MAXPower = 8, Descr = "发出一团火球" },
                new Magic { MagicID = 11, MagicName = "雷电术", Job = 1, NeedL1 = 17, L1Train = 200, NeedL2 = 20, L2Train = 300, NeedL3 = 23, L3Train = 400, Spell = 8, Power = 10, MAXPower = 20, Descr = "召唤雷电" },
                new Magic { MagicID = 13, MagicName = "灵魂火符", Job = 2, NeedL1 = 18, L1Train = 200, NeedL2 = 21, L2Train = 300, NeedL3 = 24, L3Train = 400, Spell = 4, Power = 6, MAXPower = 12, Descr = "掷出燃烧的符咒" },
                new Magic { MagicID = 2, MagicName = "治愈术", Job = 2, NeedL1 = 1, L1Train = 50, NeedL2 = 5, L2Train = 100, NeedL3 = 9, L3Train = 200, Spell = 3, Power = 2, MAXPower = 4, Descr = "恢复体力" }
            });
            foreach (Magic magic in Magics)
            {
                Items.Add(new Items { ItemID = 200 + magic.MagicID, Name = magic.MagicName, StdMode = 4, Shape = magic.Job, NeedLevel = magic.NeedL1, Price = 500 * magic.NeedL1 });
            }
        }

        private void SeedMonsters()
        {
            string[] names = { "鸡", "鹿", "稻草人", "钉耙猫", "多钩猫", "半兽人", "森林雪人", "骷髅", "洞蛆", "蜈蚣", "黑色恶蛆", "沃玛战士", "沃玛卫士", "祖玛雕像", "祖玛卫士", "触龙神", "沃玛教主", "祖玛教主" };
            int[] levels = { 1, 2, 3, 5, 7, 9, 11, 13, 15, 17, 20, 23, 26, 29, 32, 36, 40, 45 };
            for (int i = 0; i < names.Length; i++)
            {
                int level = levels[i];
                Monsters.Add(new Monster { Idx = i + 1, Name = names[i], Lvl = level, HP = level * 10 + 5, AC = level / 4, MAC = level / 5, DC = level / 3 + 1, DCMAX = level / 2 + 2, Exp = level * 12 + 5 });
            }
            for (int map = 1; map <= 14; map++)
            {
                for (int i = map - 1; i <= map + 1; i++)
                {
                    MonsterInMaps.Add(new MonsterInMap { MIMID = MonsterInMaps.Count + 1, MapCode = map.ToString(), MonsterName = names[i] });
                }
            }
            Towers.Add(new Tower { Id = 1, MonsterName = "沃玛教主", Gold = 5000, Diamond = 5, Exp = 500, Equip = "天使之翼" });
            Towers.Add(new Tower { Id = 2, MonsterName = "祖玛教主", Gold = 10000, Diamond = 10, Exp = 1000, Equip = "裁决之杖" });
        }

        // ---- accounts ----

        public bool CheckVersion(string clientVersion)
        {
            return clientVersion == Version;
        }

        public Users UserLogin(Users login)
        {
            return Users.FirstOrDefault(u => u.Uemail == login.Uemail && u.Upwd == login.Upwd);
        }

        public Users CreateNewUser(Users user)
        {
            if (string.IsNullOrEmpty(user.Uemail) || Users.Any(u => u.Uemail == user.Uemail))
            {
                return null;
            }
            Users created = new Users { Userid = Users.Count + 1, Uemail = user.Uemail, Upwd = user.Upwd, Ustate = user.Ustate, Uaddtime = DateTime.Now };
            Users.Add(created);
            return created;
        }

        public bool ChangeUserPwd(Users user)
        {
            Users account = Users.FirstOrDefault(u => u.Uemail == user.Uemail);
            if (account == null || string.IsNullOrEmpty(user.Upwd) || user.Upwd != user.RePwd)
            {
                return false;
            }
            account.Upwd = user.Upwd;
            return true;
        }

        /// <summary>A test's own recharge card: CheckCDK accepts it once.</summary>
        public void AddCard(string cdk, string pwd, int value)
        {
            Cards.Add(new CDK { Id = Cards.Count + 1, cdk = cdk, PWD = pwd, Value = value });
        }

        /// <summary>Charges a card: its value goes to the account (when one is logged in on that connection) and to the character's diamonds and VIP money.</summary>
        public bool CheckCDK(CDK request, Users account)
        {
            CDK card = Cards.FirstOrDefault(c => c.cdk == request.cdk && c.PWD == request.PWD && c.State == 0);
            HumData hum = FindHum(request.sCharName);
            if (card == null || hum == null)
            {
                return false;
            }
            card.State = 1;
            card.sCharName = hum.sChrName;
            hum.nGameDiamond += card.Value;
            hum.nBindGold += card.Value;
            if (account != null)
            {
                account.Ubalance += card.Value;
            }
            return true;
        }

        // ---- characters ----

        public HumData FindHum(string name)
        {
            return Characters.FirstOrDefault(h => h.sChrName == name);
        }

        public HumData FindHum(int nIdx)
        {
            return Characters.FirstOrDefault(h => h.nIdx == nIdx);
        }

        /// <summary>The named character; a level-1 warrior with a potion and a sword comes into being the first time a name is asked for.</summary>
        public HumData GetHum(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            HumData hum = FindHum(name);
            if (hum == null)
            {
                hum = NewHum(name, 0, true, 1);
                GiveItem(hum.nIdx, FindItem("金创药(小量)"), 5);
                GiveItem(hum.nIdx, FindItem("木剑"), 1);
                Learn(hum, "基本剑术").IsInUse = 1;
            }
            Refresh(hum);
            return hum;
        }

        private HumData NewHum(string name, int job, bool male, int level)
        {
            HumData hum = new HumData();
            hum.nIdx = Characters.Count + 1;
            hum.HumInfoIdx = hum.nIdx;
            hum.sChrName = name;
            hum.btJob = job;
            hum.btSex = male;
            hum.sCurMap = "1";
            hum.nGold = 200000;
            hum.nGameDiamond = 100;
            hum.TotalFightCount = 3600;
            hum.TowerFightCount = 3;
            hum.nExpTime = string.Empty;
            hum.LoginTime = DateTime.Now;
            hum.ablility = new Ability { Level = level, MaxExp = level * 100 };
            Characters.Add(hum);
            Refresh(hum);
            return hum;
        }

        public HumData GetUserHumData(HumInfo info)
        {
            return GetHum(info.sChrName);
        }

        public HumData GetOtherUserHumData(HumInfo info)
        {
            HumData hum = FindHum(info.sChrName);
            if (hum != null)
            {
                Refresh(hum);
            }
            return hum;
        }

        /// <summary>Sets the figures from level and job, the worn items and the running buffs.</summary>
        public void Refresh(HumData hum)
        {
            Ability a = hum.ablility;
            int level = a.Level;
            JobTypeEnums job = (JobTypeEnums)hum.btJob;
            DateTime now = DateTime.Now;
            a.MaxExp = level * 100;
            a.AC = level / 6;
            a.MaxAc = level / 3 + 1 + (hum.ACTime > now ? hum.AddAC : 0);
            a.MAC = level / 8;
            a.MaxMac = level / 4 + 1 + (hum.MACTime > now ? hum.AddMAC : 0);
            a.DC = job == JobTypeEnums.Warrior ? level / 5 + 1 : 0;
            a.MaxDc = (job == JobTypeEnums.Warrior ? level / 2 + 2 : 1) + (hum.DCTime > now ? hum.AddDC : 0);
            a.MC = job == JobTypeEnums.Wizard ? level / 5 + 1 : 0;
            a.MaxMc = (job == JobTypeEnums.Wizard ? level / 2 + 3 : 0) + (hum.MCTime > now ? hum.AddMc : 0);
            a.SC = job == JobTypeEnums.Taos ? level / 5 + 1 : 0;
            a.MaxSc = (job == JobTypeEnums.Taos ? level / 2 + 2 : 0) + (hum.SCTime > now ? hum.AddSc : 0);
            foreach (HumItems worn in Worn(hum.nIdx))
            {
                Items kind = worn.Items;
                a.AC += kind.AC;
                a.MaxAc += kind.AC2 + worn.AC;
                a.MAC += kind.Mac;
                a.MaxMac += kind.Mac2 + worn.MAC;
                a.DC += kind.DC;
                a.MaxDc += kind.DC2 + worn.DC;
                a.MC += kind.MC;
                a.MaxMc += kind.MC2 + worn.MC;
                a.SC += kind.SC;
                a.MaxSc += kind.SC2 + worn.SC;
            }
        }

        public int Life(HumData hum)
        {
            int bonus = Worn(hum.nIdx).Sum(i => i.HP) * 10 + (hum.HPTime > DateTime.Now ? hum.AddHP : 0);
            return 30 + hum.ablility.Level * (hum.btJob == (int)JobTypeEnums.Warrior ? 15 : 10) + bonus;
        }

        public int Mana(HumData hum)
        {
            int bonus = Worn(hum.nIdx).Sum(i => i.MP) * 10 + (hum.MPTime > DateTime.Now ? hum.AddMP : 0);
            return 10 + hum.ablility.Level * (hum.btJob == (int)JobTypeEnums.Wizard ? 12 : 6) + bonus;
        }

        /// <summary>Adds experience; true when the character went up a level.</summary>
        public bool AddExp(HumData hum, int exp)
        {
            Ability a = hum.ablility;
            bool levelUp = false;
            a.Exp += exp;
            while (a.Exp >= a.Level * 100)
            {
                a.Exp -= a.Level * 100;
                a.Level++;
                levelUp = true;
            }
            Refresh(hum);
            return levelUp;
        }

        public List<HumData> GetTopLevelHumData()
        {
            return Characters.OrderByDescending(h => h.ablility.Level).ThenByDescending(h => h.ablility.Exp).ToList();
        }

        public List<HumData> GetTopJJCHumData()
        {
            return Characters.OrderByDescending(h => h.nPKPoint).ToList();
        }

        public bool HumSign(HumSign sign)
        {
            HumData hum = FindHum(sign.HumIdx);
            if (hum == null || hum.SignTime.Date == DateTime.Today)
            {
                return false;
            }
            hum.SignTime = DateTime.Now;
            hum.nGold += 10000;
            hum.nGameDiamond += 5;
            return true;
        }

        public string GetSystemMassage()
        {
            return SystemMessage;
        }

        // ---- skills ----

        private HumMagic Learn(HumData hum, string magicName)
        {
            Magic magic = Magics.First(m => m.MagicName == magicName);
            HumMagic learnt = new HumMagic { HMIdx = ++lastId, MagicID = magic.MagicID, HumIdx = hum.nIdx, MagicInfo = magic };
            HumMagics.Add(learnt);
            return learnt;
        }

        public List<HumMagic> GetSkillList(HumDataIndex index)
        {
            return HumMagics.Where(m => m.HumIdx == index.nIdx).ToList();
        }

        public List<HumMagic> UseSkill(HumMagicIndex index)
        {
            HumMagic skill = HumMagics.FirstOrDefault(m => m.HumIdx == index.HumIdx && m.MagicID == index.MagicID);
            if (skill != null)
            {
                skill.IsInUse = index.IsInUse;
            }
            return GetSkillList(new HumDataIndex { nIdx = index.HumIdx });
        }
    }
}
