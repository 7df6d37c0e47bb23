using UnityEngine;

/// <summary>
/// 캐시 패키지 아이템 정보.
/// </summary>
public class PackageItemInfo
{
    /// <summary>
    /// 캐시 패키지 아이템 인덱스의 ID.
    /// </summary>
    public int id;

    /// <summary>
    /// 패키지 타입.
    /// 칩 or 다이아몬드 or 골드 or 아이템.
    /// </summary>
    public CommonDefine.PackageItemType packageItemType;

    /// <summary>
    /// 아이템 ID (아이템일 경우에만 사용).
    /// </summary>
    public int itemId;

    /// <summary>
    /// 소비자가.
    /// </summary>
    public long retailAmount;

    /// <summary>
    /// 판매가.
    /// </summary>
    public long amount;

    /// <summary>
    /// 아이템 아이콘 ID.
    /// </summary>
    public int iconID;

    /// <summary>
    /// 캐시 패키지 아이템 데이터.
    /// </summary>
    /// <param name="_id">캐시 패키지 아이템 인덱스의 ID.</param>
    /// <param name="_packageItemType">패키지 타입.</param>
    /// <param name="_itemId">아이템 ID (아이템일 경우에만 사용).</param>
    /// <param name="_retailAmount">소비자가.</param>
    /// <param name="_amount">판매가.</param>
    /// <param name="_iconID">아이템 아이콘 ID.</param>
    public PackageItemInfo(int _id, CommonDefine.PackageItemType _packageItemType, int _itemId, long _retailAmount, long _amount, int _iconID)
    {
        // Values are copied as given. A package row is linked from CashShopInfo.packageItemID.
        this.id = _id;
        this.packageItemType = _packageItemType;
        // itemId is stored for every packageItemType. Read it only when the type is an item.
        this.itemId = _itemId;
        // Both amounts are long, so any arithmetic on them should stay in long to avoid
        // truncation.
        this.retailAmount = _retailAmount;
        this.amount = _amount;
        this.iconID = _iconID;
    }
}
