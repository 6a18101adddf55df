/*
 * Builds Photon operation requests, one method per server operation, without sending them. Every
 * public method goes through Request, which stores the operation code as a byte and puts the
 * single input under parameter key 0. Entities are first turned into a protobuf byte array by
 * Serialize, int and string inputs go in unchanged, and operations without input get an empty
 * parameter dictionary.
 */
using System.Collections.Generic;
using System.IO;
using Components.Entities;
using Components.Enumerations;
using ExitGames.Client.Photon;
using ProtoBuf;

/// <summary>
/// 服务端操作：参数0为protobuf序列化的实体，或int/string参数
/// </summary>
public static class Operations
{
    /// <summary>
    /// The version string goes into parameter 0 unchanged, not serialized.
    /// </summary>
    public static OperationRequest CheckVersion(string version)
    {
        return Request(OperationCode.CheckVersion, version);
    }

    public static OperationRequest UserLogin(Users user)
    {
        return Request(OperationCode.UserLogin, Serialize(user));
    }

    public static OperationRequest CreateNewUser(Users user)
    {
        return Request(OperationCode.CreateNewUser, Serialize(user));
    }

    public static OperationRequest ChangeUserPwd(Users user)
    {
        return Request(OperationCode.ChangeUserPwd, Serialize(user));
    }

    /// <summary>
    /// Both this and GetOtherUserHumData send a serialized HumInfo and differ only in their
    /// operation code.
    /// </summary>
    public static OperationRequest GetUserHumData(HumInfo humInfo)
    {
        return Request(OperationCode.GetUserHumData, Serialize(humInfo));
    }

    public static OperationRequest GetOtherUserHumData(HumInfo humInfo)
    {
        return Request(OperationCode.GetOtherUserHumData, Serialize(humInfo));
    }

    public static OperationRequest GetOtherUserDressInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetOtherUserDressInfo, Serialize(humDataIndex));
    }

    public static OperationRequest GetUserPackageInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetUserPackageInfo, Serialize(humDataIndex));
    }

    public static OperationRequest GetUserDressInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetUserDressInfo, Serialize(humDataIndex));
    }

    public static OperationRequest UseItem(HumItems humItems)
    {
        return Request(OperationCode.UseItem, Serialize(humItems));
    }

    public static OperationRequest DressItem(HumItems humItems)
    {
        return Request(OperationCode.DressItem, Serialize(humItems));
    }

    public static OperationRequest DressOutItem(HumItems humItems)
    {
        return Request(OperationCode.DressOutItem, Serialize(humItems));
    }

    public static OperationRequest SoldItem(HumItems humItems)
    {
        return Request(OperationCode.SoldItem, Serialize(humItems));
    }

    public static OperationRequest BuyItemInShop(HumItems humItems)
    {
        return Request(OperationCode.BuyItemInShop, Serialize(humItems));
    }

    public static OperationRequest AutoSellItems(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.AutoSellItems, Serialize(humDataIndex));
    }

    /// <summary>
    /// Unlike the package and dress requests, which wrap the character in a serialized
    /// HumDataIndex, this sends the bare int as parameter 0.
    /// </summary>
    public static OperationRequest GetUserStoreInfo(int humIdx)
    {
        return Request(OperationCode.GetUserStoreInfo, humIdx);
    }

    public static OperationRequest PutItemInStore(HumItems humItems)
    {
        return Request(OperationCode.PutItemInStore, Serialize(humItems));
    }

    public static OperationRequest PutItemOutStore(HumItems humItems)
    {
        return Request(OperationCode.PutItemOutStore, Serialize(humItems));
    }

    /// <summary>
    /// The int goes into parameter 0 as it is.
    /// </summary>
    public static OperationRequest GetShopInfo(int stdMode)
    {
        return Request(OperationCode.GetShopInfo, stdMode);
    }

    public static OperationRequest GetSkillList(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetSkillList, Serialize(humDataIndex));
    }

    public static OperationRequest UseSkill(HumMagicIndex humMagicIndex)
    {
        return Request(OperationCode.UseSkill, Serialize(humMagicIndex));
    }

    /// <summary>
    /// Passing null leaves the dictionary empty, with no key 0 at all, not a key holding null.
    /// </summary>
    public static OperationRequest GetTopLevelHumData()
    {
        return Request(OperationCode.GetTopLevelHumData, null);
    }

    public static OperationRequest GetTopJJCHumData()
    {
        return Request(OperationCode.GetTopJJCHumData, null);
    }

    public static OperationRequest GetMonsterInMap(MonsterInMap monsterInMap)
    {
        return Request(OperationCode.GetMonsterInMap, Serialize(monsterInMap));
    }

    public static OperationRequest FightWithMonster(HumFightMonster fight)
    {
        return Request(OperationCode.FightWithMonster, Serialize(fight));
    }

    public static OperationRequest FightWithHum(HumFightHum fight)
    {
        return Request(OperationCode.FightWithHum, Serialize(fight));
    }

    public static OperationRequest EnterTower(Tower tower)
    {
        return Request(OperationCode.EnterTower, Serialize(tower));
    }

    public static OperationRequest DigMineral(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.DigMineral, Serialize(humDataIndex));
    }

    public static OperationRequest MakeItem(HumItems humItems)
    {
        return Request(OperationCode.MakeItem, Serialize(humItems));
    }

    public static OperationRequest MakeFly(MakeFly makeFly)
    {
        return Request(OperationCode.MakeFly, Serialize(makeFly));
    }

    /// <summary>
    /// MakeBook and MakeEquip take the bare int as well, not a HumDataIndex entity.
    /// </summary>
    public static OperationRequest MakeBook(int humIdx)
    {
        return Request(OperationCode.MakeBook, humIdx);
    }

    public static OperationRequest MakeEquip(int humIdx)
    {
        return Request(OperationCode.MakeEquip, humIdx);
    }

    public static OperationRequest ChangeLuckItem(HumItems humItems)
    {
        return Request(OperationCode.ChangeLuckItem, Serialize(humItems));
    }

    public static OperationRequest PowerEquipItem(HumItems humItems)
    {
        return Request(OperationCode.PowerEquipItem, Serialize(humItems));
    }

    public static OperationRequest HumSign(HumSign humSign)
    {
        return Request(OperationCode.HumSign, Serialize(humSign));
    }

    public static OperationRequest CheckCDK(CDK cdk)
    {
        return Request(OperationCode.CheckCDK, Serialize(cdk));
    }

    /// <summary>
    /// This count request takes a plain int, while GetSaleList sends a serialized SaleType entity.
    /// </summary>
    public static OperationRequest GetSaleListTotalCount(int saleType)
    {
        return Request(OperationCode.GetSaleListTotalCount, saleType);
    }

    public static OperationRequest GetSaleList(SaleType saleType)
    {
        return Request(OperationCode.GetSaleList, Serialize(saleType));
    }

    public static OperationRequest PutItemInSale(Sale sale)
    {
        return Request(OperationCode.PutItemInSale, Serialize(sale));
    }

    public static OperationRequest BuySaleItem(Sale sale)
    {
        return Request(OperationCode.BuySaleItem, Serialize(sale));
    }

    public static OperationRequest CancleSaleItem(Sale sale)
    {
        return Request(OperationCode.CancleSaleItem, Serialize(sale));
    }

    public static OperationRequest AutoFight(AutoFight autoFight)
    {
        return Request(OperationCode.AutoFight, Serialize(autoFight));
    }

    public static OperationRequest SaveItemClearSettings(ItemClearSettings settings)
    {
        return Request(OperationCode.SaveItemClearSettings, Serialize(settings));
    }

    /// <summary>
    /// The character name is sent as a plain string.
    /// </summary>
    public static OperationRequest GetAutoFightResult(string sCharName)
    {
        return Request(OperationCode.GetAutoFightResult, sCharName);
    }

    public static OperationRequest GetSystemMassage()
    {
        return Request(OperationCode.GetSystemMassage, null);
    }

    public static OperationRequest SpeakBroadCast(Speak speak)
    {
        return Request(OperationCode.SpeakBroadCast, Serialize(speak));
    }

    /// <summary>
    /// The (byte) cast keeps only the low 8 bits, so every OperationCode value must lie between 0
    /// and 255; for example, 256 would be sent as 0.
    /// </summary>
    private static OperationRequest Request(OperationCode code, object parameter)
    {
        OperationRequest request = new OperationRequest();
        request.OperationCode = (byte)code;
        // A new dictionary every time, so the Parameters of a built request are never null.
        request.Parameters = new Dictionary<byte, object>();
        if (parameter != null)
        {
            request.Parameters[0] = parameter;
        }
        return request;
    }

    /// <summary>
    /// protobuf-net writes the entity into the memory stream, and ToArray returns the whole buffer
    /// as a new byte array, which becomes parameter 0.
    /// </summary>
    private static byte[] Serialize<T>(T entity)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize(stream, entity);
            return stream.ToArray();
        }
    }
}
