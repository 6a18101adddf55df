/*
 * Byte-sized operation codes. The values run from 1 upward in declaration order, so inserting,
 * removing or reordering a member renumbers every later code. A peer built from the old list would
 * then misread them.
 */
namespace Components.Enumerations
{
    /// <summary>
    /// Photon操作码，客户端和服务器共用；事件沿用同类操作的代码
    /// （SpeakBroadCast：广播消息，CheckCDK：充值卡充值后的用户账号）
    /// </summary>
    public enum OperationCode : byte
    {
        /// <summary>
        /// Each later member is one more than the one before: UserLogin is 2, CheckCDK is 36 and
        /// SpeakBroadCast is 46.
        /// </summary>
        CheckVersion = 1,
        UserLogin,
        CreateNewUser,
        ChangeUserPwd,
        GetUserHumData,
        GetOtherUserHumData,
        GetOtherUserDressInfo,
        GetUserPackageInfo,
        GetUserDressInfo,
        UseItem,
        DressItem,
        DressOutItem,
        SoldItem,
        BuyItemInShop,
        AutoSellItems,
        GetUserStoreInfo,
        PutItemInStore,
        PutItemOutStore,
        GetShopInfo,
        GetSkillList,
        UseSkill,
        GetTopLevelHumData,
        GetTopJJCHumData,
        GetMonsterInMap,
        FightWithMonster,
        FightWithHum,
        EnterTower,
        DigMineral,
        MakeItem,
        MakeFly,
        MakeBook,
        MakeEquip,
        ChangeLuckItem,
        PowerEquipItem,
        HumSign,
        CheckCDK,
        GetSaleListTotalCount,
        GetSaleList,
        PutItemInSale,
        BuySaleItem,
        CancleSaleItem,
        AutoFight,
        SaveItemClearSettings,
        GetAutoFightResult,
        GetSystemMassage,
        SpeakBroadCast
    }
}
