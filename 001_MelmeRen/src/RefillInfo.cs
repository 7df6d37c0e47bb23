using UnityEngine;

/// <summary>
/// 리필 법칙 정보.
/// </summary>
public class RefillInfo {
    /// <summary>
    /// 리필 법칙 인덱스의 ID.
    /// </summary>
    public int id;

    /// <summary>
    /// 해당 법칙이 적용되는 최소 칩 보유량.
    /// </summary>
    public long minChip;

    /// <summary>
    /// 해당 법칙이 적용되는 최대 칩 보유량.
    /// </summary>
    public long maxChip;

    /// <summary>
    /// 연결된 캐쉬 샵 상품의 ID.
    /// </summary>
    public int shopProductId;

    /// <summary>
    /// 리필 인터페이스에 바끼는 데이터.
    /// </summary>
    /// <param name="_id">리필 법칙 인덱스의 ID.</param>
    /// <param name="_minChip">해당 법칙이 적용되는 최소 칩 보유량.</param>
    /// <param name="_maxChip">해당 법칙이 적용되는 최대 칩 보유량.</param>
    /// <param name="_shopProductId">연결된 캐쉬 샵 상품의 ID.</param>
    public RefillInfo(int _id, long _minChip, long _maxChip, int _shopProductId)
    {
        // Values are stored without checks. minChip <= maxChip is not enforced, and overlap
        // between rules is not checked.
        this.id = _id;
        // Whether the bounds are inclusive is decided by the code matching a chip count against
        // them, not here.
        this.minChip = _minChip;
        this.maxChip = _maxChip;
        // shopProductId refers to a CashShopInfo id. It is not resolved or checked here.
        this.shopProductId = _shopProductId;
    }
}
