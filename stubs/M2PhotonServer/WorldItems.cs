// A stand-in for the game server "M2PhotonServer", not rebuilt: the jobs on items (package, store, shop, making, sale house).
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Entities;
using ProtoBuf;

namespace M2PhotonServer
{
    public partial class World
    {
        private static readonly string[] FlyFrom = { "初级符文", "中级符文", "高级符文" };
        private static readonly string[] FlyTo = { "双倍经验卷", "战神油", "祝福油" };

        /// <summary>The worn slot by StdMode (the client's table); other kinds are not worn.</summary>
        private static readonly Dictionary<int, int> Slots = new Dictionary<int, int>
        {
            { 5, 8 }, { 6, 8 }, { 17, 8 }, { 10, 4 }, { 11, 4 }, { 15, 1 }, { 16, 1 }, { 19, 2 }, { 20, 2 }, { 21, 2 },
            { 22, 6 }, { 23, 6 }, { 24, 3 }, { 26, 5 }, { 30, 10 }, { 50, 11 }, { 51, 12 }, { 52, 9 }, { 53, 13 }, { 54, 14 }
        };

        /// <summary>The worn slot of an item kind, 0 when it is not worn.</summary>
        public static int Slot(int stdMode)
        {
            int slot;
            return Slots.TryGetValue(stdMode, out slot) ? slot : 0;
        }

        /// <summary>The sale house's types: 1 weapons, 2 jewellery, 3 armour, 4 materials, 5 other.</summary>
        public static int SaleTypeOf(int stdMode)
        {
            if (stdMode == 5 || stdMode == 6 || stdMode == 17)
            {
                return 1;
            }
            if (stdMode >= 19 && stdMode <= 26)
            {
                return 2;
            }
            if (stdMode == 10 || stdMode == 11 || stdMode == 15 || stdMode == 16 || (stdMode >= 50 && stdMode <= 54))
            {
                return 3;
            }
            return stdMode == 43 || stdMode == 55 ? 4 : 5;
        }

        /// <summary>0 white, 1 blue, 2 yellow, 3 and more red.</summary>
        public static int Colour(HumItems item)
        {
            return item.AC + item.DC + item.MAC + item.Luck + item.MC + item.MP + item.HP + item.SC;
        }

        private static bool IsJewel(HumItems item)
        {
            return item.Items.StdMode >= 19 && item.Items.StdMode <= 26 && Slot(item.Items.StdMode) > 0;
        }

        public Items FindItem(string name)
        {
            return Items.FirstOrDefault(k => k.Name == name);
        }

        public List<HumItems> Package(int humIdx)
        {
            return HumItems.Where(i => i.HumIdx == humIdx && i.StoreWhere == 0).ToList();
        }

        public List<HumItems> Worn(int humIdx)
        {
            return HumItems.Where(i => i.HumIdx == humIdx && i.StoreWhere > 0).ToList();
        }

        public List<HumItems> Store(int humIdx)
        {
            return HumItems.Where(i => i.HumIdx == humIdx && i.StoreWhere == -1).ToList();
        }

        private List<HumItems> PackageAndWorn(int humIdx)
        {
            return HumItems.Where(i => i.HumIdx == humIdx && i.StoreWhere >= 0).ToList();
        }

        /// <summary>Puts a number of a kind into the package; answers the package entry.</summary>
        public HumItems GiveItem(int humIdx, Items kind, int count)
        {
            HumItems item = new HumItems { Idx = ++lastId, ItemIdx = kind.ItemID, Items = kind, Count = count, IsNew = true };
            return ToPackage(item, humIdx);
        }

        private void Wear(HumData hum, string itemName)
        {
            HumItems item = GiveItem(hum.nIdx, FindItem(itemName), 1);
            item.StoreWhere = Slot(item.Items.StdMode);
        }

        /// <summary>Takes a number from the package items that match, when there are enough.</summary>
        private bool TakeItems(int humIdx, Func<HumItems, bool> match, int count)
        {
            List<HumItems> found = Package(humIdx).Where(match).ToList();
            if (found.Sum(i => i.Count) < count)
            {
                return false;
            }
            foreach (HumItems item in found)
            {
                int taken = Math.Min(count, item.Count);
                item.Count -= taken;
                count -= taken;
                if (item.Count == 0)
                {
                    HumItems.Remove(item);
                }
            }
            return true;
        }

        /// <summary>Puts an item into the package, onto a stack of its kind where it is neither worn nor a book.</summary>
        private HumItems ToPackage(HumItems item, int humIdx)
        {
            HumItems stack = null;
            if (Slot(item.Items.StdMode) == 0 && item.Items.StdMode != 4)
            {
                stack = Package(humIdx).FirstOrDefault(i => i.ItemIdx == item.ItemIdx);
            }
            if (stack != null)
            {
                stack.Count += item.Count;
                return stack;
            }
            item.HumIdx = humIdx;
            item.StoreWhere = 0;
            HumItems.Add(item);
            return item;
        }

        /// <summary>The world's item a request names (by its own id and owner).</summary>
        private HumItems Mine(HumItems request)
        {
            return request == null ? null : HumItems.FirstOrDefault(i => i.Idx == request.Idx && i.HumIdx == request.HumIdx);
        }

        public List<HumItems> GetUserPackageInfo(HumDataIndex index)
        {
            return Package(index.nIdx);
        }

        public List<HumItems> GetUserDressInfo(HumDataIndex index)
        {
            return Worn(index.nIdx);
        }

        public List<HumItems> GetOtherUserDressInfo(HumDataIndex index)
        {
            return Worn(index.nIdx);
        }

        public List<HumItems> UseItem(HumItems request)
        {
            HumItems item = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            if (item == null || hum == null || item.StoreWhere != 0)
            {
                return PackageAndWorn(request.HumIdx);
            }
            Items kind = item.Items;
            DateTime until = DateTime.Now.AddHours(2);
            switch (kind.StdMode)
            {
                case 0:
                case 7:
                case 31:
                    // Potions: the stand-in keeps no life between fights (each fight starts full), so a potion is just used up.
                    break;
                case 2:
                    hum.nGold += kind.Price;
                    break;
                case 113:
                    hum.TotalFightCount += 3600;
                    break;
                case 3:
                    hum.AddDC = kind.DC > 0 ? kind.DC : hum.AddDC;
                    hum.DCTime = kind.DC > 0 ? until : hum.DCTime;
                    hum.AddMc = kind.MC > 0 ? kind.MC : hum.AddMc;
                    hum.MCTime = kind.MC > 0 ? until : hum.MCTime;
                    hum.AddSc = kind.SC > 0 ? kind.SC : hum.AddSc;
                    hum.SCTime = kind.SC > 0 ? until : hum.SCTime;
                    hum.AddHP = kind.AC > 0 ? kind.AC : hum.AddHP;
                    hum.HPTime = kind.AC > 0 ? until : hum.HPTime;
                    hum.AddMP = kind.Mac > 0 ? kind.Mac : hum.AddMP;
                    hum.MPTime = kind.Mac > 0 ? until : hum.MPTime;
                    hum.AddAC = kind.AC2 > 0 ? kind.AC2 : hum.AddAC;
                    hum.ACTime = kind.AC2 > 0 ? until : hum.ACTime;
                    hum.AddMAC = kind.Mac2 > 0 ? kind.Mac2 : hum.AddMAC;
                    hum.MACTime = kind.Mac2 > 0 ? until : hum.MACTime;
                    if (kind.ItemID == 386)
                    {
                        hum.nExpTime = until.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    HumItems weapon = Worn(hum.nIdx).FirstOrDefault(i => i.StoreWhere == 8);
                    if (kind.ItemID == 398 && weapon != null)
                    {
                        weapon.Luck++;
                    }
                    break;
                case 4:
                    Magic magic = Magics.FirstOrDefault(m => m.MagicName == kind.Name);
                    if (magic == null || kind.Shape != hum.btJob || HumMagics.Any(m => m.HumIdx == hum.nIdx && m.MagicID == magic.MagicID))
                    {
                        return PackageAndWorn(hum.nIdx);
                    }
                    Learn(hum, magic.MagicName);
                    break;
                default:
                    return PackageAndWorn(hum.nIdx);
            }
            TakeItems(hum.nIdx, i => i == item, 1);
            return PackageAndWorn(hum.nIdx);
        }

        public List<HumItems> DressItem(HumItems request)
        {
            HumItems item = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            int slot = item == null ? 0 : Slot(item.Items.StdMode);
            if (slot > 0 && hum != null && item.StoreWhere == 0 && hum.ablility.Level >= item.Items.NeedLevel)
            {
                foreach (HumItems worn in Worn(hum.nIdx).Where(i => i.StoreWhere == slot))
                {
                    worn.StoreWhere = 0;
                }
                item.StoreWhere = slot;
            }
            return PackageAndWorn(request.HumIdx);
        }

        public List<HumItems> DressOutItem(HumItems request)
        {
            HumItems item = Mine(request);
            if (item != null && item.StoreWhere > 0)
            {
                item.StoreWhere = 0;
            }
            return PackageAndWorn(request.HumIdx);
        }

        public List<HumItems> SoldItem(HumItems request)
        {
            HumItems item = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            if (item != null && hum != null && item.StoreWhere == 0)
            {
                hum.nGold += item.Items.Price * item.Count;
                HumItems.Remove(item);
            }
            return PackageAndWorn(request.HumIdx);
        }

        public List<HumItems> BuyItemInShop(HumItems request)
        {
            HumData hum = FindHum(request.HumIdx);
            int itemId = request.ItemIdx != 0 || request.Items == null ? request.ItemIdx : request.Items.ItemID;
            Items kind = Items.FirstOrDefault(k => k.ItemID == itemId);
            if (hum != null && kind != null && kind.StdMode == 3 && hum.nGameDiamond >= kind.Stock)
            {
                hum.nGameDiamond -= kind.Stock;
                GiveItem(hum.nIdx, kind, 1);
            }
            else if (hum != null && kind != null && kind.StdMode != 3 && hum.nGold >= kind.Price)
            {
                hum.nGold -= kind.Price;
                GiveItem(hum.nIdx, kind, 1);
            }
            return PackageAndWorn(request.HumIdx);
        }

        /// <summary>Sells the package's equipment of the given colours ("0,1,2"; -4 = books; "-1" = none).</summary>
        public List<HumItems> AutoSellItems(HumDataIndex index)
        {
            HumData hum = FindHum(index.nIdx);
            string[] parts = (index.sChrName ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> colours = parts.Select(int.Parse).ToList();
            foreach (HumItems item in Package(index.nIdx))
            {
                int colour = item.Items.StdMode == 4 ? -4 : Slot(item.Items.StdMode) > 0 ? Math.Min(Colour(item), 3) : int.MinValue;
                if (hum != null && colours.Contains(colour))
                {
                    hum.nGold += item.Items.Price * item.Count;
                    HumItems.Remove(item);
                }
            }
            return PackageAndWorn(index.nIdx);
        }

        public List<HumItems> GetUserStoreInfo(int nIdx)
        {
            return Store(nIdx);
        }

        public List<HumItems> PutItemInStore(HumItems request)
        {
            HumItems item = Mine(request);
            if (item != null && item.StoreWhere == 0)
            {
                item.StoreWhere = -1;
            }
            return Store(request.HumIdx);
        }

        public List<HumItems> PutItemOutStore(HumItems request)
        {
            HumItems item = Mine(request);
            if (item != null && item.StoreWhere == -1)
            {
                item.StoreWhere = 0;
            }
            return Store(request.HumIdx);
        }

        public List<HumItems> GetShopInfo(int stdMode)
        {
            return Items.Where(k => k.StdMode == stdMode)
                .Select(k => new HumItems { ItemIdx = k.ItemID, Items = k, Count = 1, StoreWhere = -2 })
                .ToList();
        }

        /// <summary>Forges the weapon worn in slot 8 with one 黑铁 and one jewel; HumIdx -1 in the answer when it broke, no answer when refused.</summary>
        public HumItems MakeItem(HumItems request)
        {
            HumItems weapon = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            if (weapon == null || hum == null || weapon.StoreWhere != 8)
            {
                return null;
            }
            List<HumItems> package = Package(hum.nIdx);
            int cost = 100000 * (weapon.MakeCount + 1);
            if (hum.nGold < cost || !package.Any(i => i.Items.Name == "黑铁") || !package.Any(IsJewel))
            {
                return null;
            }
            hum.nGold -= cost;
            TakeItems(hum.nIdx, i => i.Items.Name == "黑铁", 1);
            TakeItems(hum.nIdx, IsJewel, 1);
            if (Random.Next(100) < 10)
            {
                HumItems.Remove(weapon);
                weapon.HumIdx = -1;
                return weapon;
            }
            weapon.MakeCount++;
            weapon.DC++;
            weapon.Maker = hum.sChrName;
            return weapon;
        }

        /// <summary>Type 0/1/2: three 初级/中级/高级符文 into one 双倍经验卷/战神油/祝福油.</summary>
        public bool MakeFly(MakeFly request)
        {
            HumData hum = FindHum(request.HumIdx);
            if (hum == null || request.Type < 0 || request.Type >= FlyFrom.Length)
            {
                return false;
            }
            if (!TakeItems(hum.nIdx, i => i.Items.Name == FlyFrom[request.Type], 3))
            {
                return false;
            }
            GiveItem(hum.nIdx, FindItem(FlyTo[request.Type]), 1);
            return true;
        }

        /// <summary>Three books and 50 diamonds into a book of the character's job.</summary>
        public bool MakeBook(int nIdx)
        {
            HumData hum = FindHum(nIdx);
            if (hum == null || hum.nGameDiamond < 50 || !TakeItems(nIdx, i => i.Items.StdMode == 4, 3))
            {
                return false;
            }
            hum.nGameDiamond -= 50;
            List<Items> books = Items.Where(k => k.StdMode == 4 && k.Shape == hum.btJob).ToList();
            GiveItem(nIdx, books[Random.Next(books.Count)], 1);
            return true;
        }

        /// <summary>Five 装备碎片 (StdMode 55) into a piece of equipment.</summary>
        public bool MakeEquip(int nIdx)
        {
            if (FindHum(nIdx) == null || !TakeItems(nIdx, i => i.Items.StdMode == 55, 5))
            {
                return false;
            }
            List<Items> equipment = Items.Where(k => Slot(k.StdMode) > 0).ToList();
            GiveItem(nIdx, equipment[Random.Next(equipment.Count)], 1);
            return true;
        }

        /// <summary>Moves the Luck of the worn weapon to this package weapon for 50 diamonds.</summary>
        public bool ChangeLuckItem(HumItems request)
        {
            HumItems target = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            HumItems worn = Worn(request.HumIdx).FirstOrDefault(i => i.StoreWhere == 8);
            if (target == null || hum == null || worn == null || target.StoreWhere != 0 || Slot(target.Items.StdMode) != 8
                || worn.Luck == 0 || hum.nGameDiamond < 50)
            {
                return false;
            }
            hum.nGameDiamond -= 50;
            target.Luck += worn.Luck;
            worn.Luck = 0;
            return true;
        }

        /// <summary>Adds the one chosen figure (set to 1 in the request) for MakeCount+1 diamonds.</summary>
        public bool PowerEquipItem(HumItems request)
        {
            HumItems item = Mine(request);
            HumData hum = FindHum(request.HumIdx);
            if (item == null || hum == null || Colour(request) != 1 || hum.nGameDiamond < item.MakeCount + 1)
            {
                return false;
            }
            hum.nGameDiamond -= item.MakeCount + 1;
            item.AC += request.AC;
            item.DC += request.DC;
            item.MAC += request.MAC;
            item.MP += request.MP;
            item.SC += request.SC;
            item.HP += request.HP;
            item.MC += request.MC;
            item.Luck += request.Luck;
            item.MakeCount++;
            return true;
        }

        // ---- sale house ----

        private List<Sale> SalesOf(int type)
        {
            return Sales.Where(s => type == -1 || SaleTypeOf(s.HumItems.Items.StdMode) == type).OrderByDescending(s => s.Id).ToList();
        }

        public int GetSaleListTotalCount(int type)
        {
            return SalesOf(type).Count;
        }

        public List<Sale> GetSaleList(SaleType request)
        {
            return SalesOf(request.TypeId).Skip(request.PageIndex * 10).Take(10).ToList();
        }

        /// <summary>Puts Count of a package item up for Diamond diamonds; the seller pays a fee of 1 diamond.</summary>
        public void PutItemInSale(Sale request)
        {
            HumItems item = Mine(request.HumItems);
            HumData hum = item == null ? null : FindHum(item.HumIdx);
            int count = request.HumItems == null ? 0 : request.HumItems.Count;
            if (hum == null || item.StoreWhere != 0 || count < 1 || count > item.Count || request.Diamond < 1 || hum.nGameDiamond < 1)
            {
                return;
            }
            hum.nGameDiamond -= 1;
            HumItems sold = item;
            if (count < item.Count)
            {
                item.Count -= count;
                sold = Serializer.DeepClone(item);
                sold.Idx = ++lastId;
                sold.Count = count;
            }
            else
            {
                HumItems.Remove(item);
            }
            sold.StoreWhere = -3;
            Sales.Add(new Sale { Id = ++lastSaleId, HIId = (int)sold.Idx, Diamond = request.Diamond, AddTime = DateTime.Now, HumItems = sold, Saler = hum.sChrName, SalerId = hum.nIdx });
        }

        public void BuySaleItem(Sale request)
        {
            Sale sale = Sales.FirstOrDefault(s => s.Id == request.Id);
            HumData buyer = FindHum(request.Buyer);
            if (sale == null || buyer == null || buyer.nIdx == sale.SalerId || buyer.nGameDiamond < sale.Diamond)
            {
                return;
            }
            buyer.nGameDiamond -= sale.Diamond;
            HumData seller = FindHum(sale.SalerId);
            if (seller != null)
            {
                seller.nGameDiamond += sale.Diamond;
            }
            Sales.Remove(sale);
            ToPackage(sale.HumItems, buyer.nIdx);
        }

        public void CancleSaleItem(Sale request)
        {
            Sale sale = Sales.FirstOrDefault(s => s.Id == request.Id);
            if (sale != null)
            {
                Sales.Remove(sale);
                ToPackage(sale.HumItems, sale.SalerId);
            }
        }
    }
}
