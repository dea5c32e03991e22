using System;
using ProtoBuf;

/// <summary>
/// One good of the shop catalogue: its price, what it grants and where the shop shows it.
/// Kept in ShopSettings as a default and in the local ShopCache (ShopCacheIO.ShopEntriesContainer).
/// </summary>
[Serializable, ProtoContract]
public sealed class ShopEntry
{
    public enum RealMoneyPurchaseProductPlatform
    {
        None = 0,
        GooglePlay = 1
    }

    [Serializable, ProtoContract]
    public sealed class CurrencyCost
    {
        public enum CurrencyType
        {
            Unset = 0,
            Standard = 1,
            Premium = 2,
            RealMoney = 3
        }

        [ProtoMember(1)] public string currencyId;
        /// <summary>
        /// Real money amounts are in hundredths of the currency unit.
        /// </summary>
        [ProtoMember(2)] public uint amount;
        [ProtoMember(3)] public CurrencyType currencyType;
    }

    [Serializable, ProtoContract]
    public sealed class BundledGood
    {
        [ProtoMember(1)] public string goodId;
        [ProtoMember(2)] public uint amount;
    }

    [ProtoMember(1)] public string id;
    [ProtoMember(2)] public string name;
    [ProtoMember(3)] public string description;
    [ProtoMember(4)] public bool isFree;

    [ProtoMember(5)] public string realMoneyPurchaseProductId;
    [ProtoMember(6)] public RealMoneyPurchaseProductPlatform realMoneyPurchaseProductPlatform;

    [ProtoMember(7)] public CurrencyCost currencyCost;
    [ProtoMember(8, OverwriteList = true)] public BundledGood[] bundledGoods;

    [ProtoMember(9, OverwriteList = true)] public string[] shopCategories;
    [ProtoMember(10)] public string spriteAtlas;
    [ProtoMember(11)] public string spriteName;
}
