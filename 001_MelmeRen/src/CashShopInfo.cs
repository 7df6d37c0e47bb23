using UnityEngine;

/// <summary>
/// 캐시 상점 정보.
/// </summary>
public class CashShopInfo
{
    /// <summary>
    /// 캐시 아이템 인덱스의 ID.
    /// </summary>
    public int id;

    /// <summary>
    /// 상품 타입.
    /// </summary>
    public CommonDefine.ProductType productType;

    /// <summary>
    /// 상품 이름.
    /// </summary>
    public string productName;

    /// <summary>
    /// 아이튠즈 상품 ID.
    /// </summary>
    public string productId;

    /// <summary>
    /// 상품 설명.
    /// </summary>
    public string productDesc;

    /// <summary>
    /// 캐시 패키지 아이템 ID.
    /// </summary>
    public int packageItemID;

    /// <summary>
    /// 구매한 물품을 다시 구매할 수 있는지 여부.
    /// </summary>
    public bool isRepurchase;

    /// <summary>
    /// 아이템 판매 기간 제한 방식.
    /// </summary>
    public CommonDefine.ShopSalesPolicy shopSalesPolicy;

    /// <summary>
    /// 각 샵 판매 정책에 따른 판매 가능 기간.
    /// </summary>
    public float activePeriod;

    /// <summary>
    /// 소비자가.
    /// </summary>
    public float retailPrice;

    /// <summary>
    /// 현재 가격.
    /// </summary>
    public float price;

    /// <summary>
    /// 할인율.
    /// </summary>
    public float discountRate;

    /// <summary>
    /// 베스트 인기 상품 여부.
    /// </summary>
    public bool isBestDeal;

    /// <summary>
    /// 인앱팝업형 URL.
    /// </summary>
    public string shopUrl;

    /// <summary>
    /// 팝업형 URL.
    /// </summary>
    public string popupUrl;

    /// <summary>
    /// 뷰 ID.
    /// </summary>
    public int viewID;

    /// <summary>
    /// 상품 전시 여부.
    /// </summary>
    public bool isDisplay;

    /// <summary>
    /// 일일 패키지 할인율.
    /// </summary>
    public int salePercentage;

    /// <summary>
    /// 캐시 데이터.
    /// </summary>
    /// <param name="_id">캐시 아이템 인덱스의 ID.</param>
    /// <param name="_productType">상품 타입.</param>
    /// <param name="_productName">상품 이름.</param>
    /// <param name="_productId">아이튠즈 상품 ID.</param>
    /// <param name="_productDesc">상품 설명.</param>
    /// <param name="_packageItemID">캐시 패키지 아이템 ID.</param>
    /// <param name="_isRepurchase">구매한 물품을 다시 구매할 수 있는지 여부.</param>
    /// <param name="_shopSalesPolicy">아이템 판매 기간 제한 방식.</param>
    /// <param name="_activePeriod">각 샵 판매 정책에 따른 판매 가능 기간.</param>
    /// <param name="_retailPrice">소비자가.</param>
    /// <param name="_price">현재 가격.</param>
    /// <param name="_discountRate">할인율.</param>
    /// <param name="_isBestDeal">베스트 인기 상품 여부.</param>
    /// <param name="_shopUrl">인앱팝업형 URL.</param>
    /// <param name="_popupUrl">팝업형 URL.</param>
    /// <param name="_viewID">뷰 ID.</param>
    /// <param name="_isDisplay">상품 전시 여부.</param>
    /// <param name="_salePercentage">일일 패키지 할인율.</param>
    public CashShopInfo(int _id, CommonDefine.ProductType _productType, string _productName, string _productId, string _productDesc, int _packageItemID, bool _isRepurchase, CommonDefine.ShopSalesPolicy _shopSalesPolicy, float _activePeriod, float _retailPrice, float _price, float _discountRate, bool _isBestDeal, string _shopUrl, string _popupUrl, int _viewID, bool _isDisplay, int _salePercentage)
    {
        // Every argument is stored as given, with no range or null checks. Nothing here ties
        // price, retailPrice, discountRate and salePercentage together, so callers must not assume
        // they agree.
        this.id = _id;
        this.productType = _productType;
        this.productName = _productName;
        this.productId = _productId;
        this.productDesc = _productDesc;
        this.packageItemID = _packageItemID;
        this.isRepurchase = _isRepurchase;
        this.shopSalesPolicy = _shopSalesPolicy;
        // The unit and meaning of activePeriod depend on shopSalesPolicy. It is kept as a float
        // and is not read here.
        this.activePeriod = _activePeriod;
        // The prices are float, so compare them with a tolerance rather than ==.
        this.retailPrice = _retailPrice;
        this.price = _price;
        // discountRate is passed in separately and is never computed from retailPrice and price
        // here.
        this.discountRate = _discountRate;
        this.isBestDeal = _isBestDeal;
        this.shopUrl = _shopUrl;
        this.popupUrl = _popupUrl;
        this.viewID = _viewID;
        this.isDisplay = _isDisplay;
        // salePercentage is an int, while discountRate is a float. Keep the two apart when
        // displaying or computing a discount.
        this.salePercentage = _salePercentage;
    }
}
