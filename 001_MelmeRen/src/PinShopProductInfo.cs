using UnityEngine;

/// <summary>
/// 캐시 핀 샵 상품 정보
/// </summary>
public class PinShopProductInfo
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
    /// 핀 아이템 ID.
    /// </summary>
    public int pinId;

    /// <summary>
    /// 구매 비용 타입 (천 칩, 개별 칩, 골드).
    /// </summary>
    public CommonDefine.CostType buyCostType;

    /// <summary>
    /// 실제 구매 비용.
    /// </summary>
    public int buyCostValue;

    /// <summary>
    /// 아이템 전시 타입.
    /// </summary>
    public bool displayType;

    /// <summary>
    /// 화면을 연결하기 위한 값.
    /// </summary>
    public int viewId;

    /// <summary>
    /// 일일 패키지 할인율.
    /// </summary>
    public int salePercentage;

    /// <summary>
    /// 캐시 핀 샵 상품 데이터.
    /// </summary>
    /// <param name="_id">아이템 인덱스의 ID.</param>
    /// <param name="_codeName">코드내에서 사용되는 이름.</param>
    /// <param name="_pinId">핀 아이템 ID.</param>
    /// <param name="_buyCostType">구매 비용 타입 (천 칩, 개별 칩, 골드).</param>
    /// <param name="_buyCostValue">실제 구매 비용.</param>
    /// <param name="_displayType">아이템 전시 타입.</param>
    /// <param name="_viewId">화면을 연결하기 위한 값.</param>
    /// <param name="_salePercentage">일일 패키지 할인율.</param>
    public PinShopProductInfo(int _id, string _codeName, int _pinId, CommonDefine.CostType _buyCostType, int _buyCostValue, bool _displayType, int _viewId, int _salePercentage)
    {
        // Arguments are copied as given. This class has no buyLevel or unlock cost, only a buy
        // cost.
        this.id = _id;
        this.codeName = _codeName;
        this.pinId = _pinId;
        this.buyCostType = _buyCostType;
        // buyCostValue is an int in the units named by buyCostType. Read the two as a pair.
        this.buyCostValue = _buyCostValue;
        // displayType is a bool here, unlike the int in BallShopProductInfo.
        this.displayType = _displayType;
        this.viewId = _viewId;
        this.salePercentage = _salePercentage;
    }
}
