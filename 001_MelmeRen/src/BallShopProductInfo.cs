using UnityEngine;

/// <summary>
/// 캐시 구슬 샵 상품 정보
/// </summary>
public class BallShopProductInfo
{
    /// <summary>
    /// 아이템 인덱스의 ID.
    /// </summary>
    public int id;

    /// <summary>
    /// 코드내에서 사용되는 이름.
    /// </summary>
    public string codeName;

    /// <summary>
    /// 구슬 아이템 ID.
    /// </summary>
    public int ballId;

    /// <summary>
    /// 구매 가능 레벨.
    /// </summary>
    public int buyLevel;

    /// <summary>
    /// 언락 비용 타입 (천 칩, 개별 칩, 골드).
    /// </summary>
    public CommonDefine.CostType unlockCostType;

    /// <summary>
    /// 실제 언락 비용.
    /// </summary>
    public int unlockCostValue;

    /// <summary>
    /// 구매 비용 타입 (천 칩, 개별 칩, 골드).
    /// </summary>
    public CommonDefine.CostType buyCostType;

    /// <summary>
    /// 실제 구매 비용.
    /// </summary>
    public int buyCostValue;

    /// <summary>
    /// 화면을 연결하기 위한 값.
    /// </summary>
    public int viewId;

    /// <summary>
    /// 아이템 전시 타입.
    /// </summary>
    public int displayType;

    /// <summary>
    /// 일일 패키지 할인율.
    /// </summary>
    public int salePercentage;

    /// <summary>
    /// 캐시 구슬 샵 상품 데이터.
    /// </summary>
    /// <param name="_id">아이템 인덱스의 ID.</param>
    /// <param name="_codeName">코드내에서 사용되는 이름.</param>
    /// <param name="_ballId">구슬 아이템 ID.</param>
    /// <param name="_buyLevel">구매 가능 레벨.</param>
    /// <param name="_unlockCostType">언락 비용 타입 (천 칩, 개별 칩, 골드).</param>
    /// <param name="_unlockCostValue">실제 언락 비용.</param>
    /// <param name="_buyCostType">구매 비용 타입 (천 칩, 개별 칩, 골드).</param>
    /// <param name="_buyCostValue">실제 구매 비용.</param>
    /// <param name="_viewId">화면을 연결하기 위한 값.</param>
    /// <param name="_displayType">아이템 전시 타입.</param>
    /// <param name="_salePercentage">일일 패키지 할인율.</param>
    public BallShopProductInfo(int _id, string _codeName, int _ballId, int _buyLevel, CommonDefine.CostType _unlockCostType, int _unlockCostValue, CommonDefine.CostType _buyCostType, int _buyCostValue, int _viewId, int _displayType, int _salePercentage)
    {
        // Arguments are copied as given. Unlock and buy costs are independent and may use
        // different currencies.
        this.id = _id;
        this.codeName = _codeName;
        this.ballId = _ballId;
        // buyLevel is stored only. Any level check against the player happens elsewhere.
        this.buyLevel = _buyLevel;
        // The unlock cost pairs unlockCostType with unlockCostValue. Read both together, never the
        // value alone.
        this.unlockCostType = _unlockCostType;
        this.unlockCostValue = _unlockCostValue;
        // The buy cost pairs buyCostType with buyCostValue, separately from the unlock pair above.
        this.buyCostType = _buyCostType;
        this.buyCostValue = _buyCostValue;
        this.viewId = _viewId;
        // displayType is an int here, but the matching field in PinShopProductInfo is a bool. Code
        // shared between the two shops must handle each type differently.
        this.displayType = _displayType;
        this.salePercentage = _salePercentage;
    }
}
