using UnityEngine;

/// <summary>
/// 캐시 인게임 아이템 상품 정보.
/// </summary>
public class IngameItemProductInfo
{
    /// <summary>
    /// 캐시 인게임 아이템 상품 인덱스의 ID.
    /// </summary>
    public int id;

    /// <summary>
    /// 아이템 ID.
    /// </summary>
    public int itemId;

    /// <summary>
    /// 소비 재화 타입 (천 칩, 개별 칩, 골드).
    /// </summary>
    public CommonDefine.CostType costType;

    /// <summary>
    /// 실제 소비되는 칩.
    /// </summary>
    public int costValue;

    /// <summary>
    /// 캐시 인게임 아이템 상품 데이터.
    /// </summary>
    /// <param name="_id">캐시 인게임 아이템 상품 인덱스의 ID.</param>
    /// <param name="_itemId">아이템 ID.</param>
    /// <param name="_costType">소비 재화 타입 (천 칩, 개별 칩, 골드).</param>
    /// <param name="_costValue">실제 소비되는 칩.</param>
    public IngameItemProductInfo(int _id, int _itemId, CommonDefine.CostType _costType, int _costValue)
    {
        // Values are copied unchanged, with no validation of costValue.
        this.id = _id;
        this.itemId = _itemId;
        this.costType = _costType;
        // costValue is an int in the units that costType names. Convert by costType before
        // comparing it with a chip balance.
        this.costValue = _costValue;
    }
}
