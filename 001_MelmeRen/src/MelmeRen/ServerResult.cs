using System;

using Marshaler;
using Nettention.Proud;

namespace MelmeRen
{
    /// <summary>
    /// 랭킹 목록 타입
    /// </summary>
    [Marshaler.Marshaler]
    public enum RankingListType
    {
        None = 0,
        /// <summary>
        /// Values are implicit, so inserting a member shifts every later value.
        /// </summary>
        Global,
        Country,
        Friend,
    }

    /// <summary>
    /// 랭킹 구분
    /// </summary>
    [Marshaler.Marshaler]
    public enum RankingType
    {
        None = -1,
        Single,
        Multi,
        /// <summary>
        /// Max is 2, the count of real types, because None is -1; keep it last.
        /// </summary>
        Max,
    }

    /// <summary>
    /// 랭킹 지역 타입
    /// </summary>
    [Marshaler.Marshaler]
    public enum RankingStageType
    {
        Invalid = -1,
        Normal,
        Stage1,
        Stage2,
        /// <summary>
        /// Cnt is 3, the count of valid stages, because Invalid is -1; keep it last.
        /// </summary>
        Cnt
    }

    /// <summary>
    /// 보상 카테고리
    /// </summary>
    public enum RewardCategory
    {
        None = 0,
        Ranking,            // 랭킹
        Roulette
    }

    /// <summary>
    /// 보상 종류
    /// </summary>
    public enum RewardType
    {
        None = 0,
        Chip,               // 칩
        Ticket,             // 티켓
        Cash,               // 캐쉬
        Ball,               // 공
        Item,               // 아이템
    }
}
