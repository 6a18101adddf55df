namespace Components.Enumerations
{
    /// <summary>
    /// Photon operation codes shared by the client and the server; events reuse the code of their kind
    /// (SpeakBroadCast: a broadcast message, CheckCDK: the user's account after a card is charged).
    /// </summary>
    public enum OperationCode : byte
    {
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
