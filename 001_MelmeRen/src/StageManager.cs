/*
 * Tracks which stage is selected and how many times each stage id has been played, through one
 * lazily created instance. SetStageIndex stores the id, fetches its StageInfo from
 * StageInfoManager and passes that info's assetID to StageLoader, and PlayGame then counts a play
 * against that id. Play counts live in a static dictionary, so GetStagePlayCnt reports 0 for any
 * id never set or played.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스테이지 전체 목록 매니저
/// </summary>
public class StageManager
{
    int                     m_currentStageId    = 0;
    StageInfo               m_currentStageInfo  = null;
    /// <summary>
    /// Static, so the counts are shared by every StageManager and kept for the process lifetime;
    /// keys are stage ids, values are play counts.
    /// </summary>
    static                  Dictionary<int, int> m_dictStagePlayCnt = new Dictionary<int, int>();

    #region Singleton methods

    private static StageManager s_instance = null;

    public static StageManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new StageManager();
            }
            return s_instance;
        }
    }
    #endregion

    #region Initialize data

    public void SetStageIndex( int id )
    {
        m_currentStageId    = id;

        // CurrentStageMaxFrame reads this field, so SetStageIndex must run before it is used.
        m_currentStageInfo  = StageInfoManager.Instance.GetStageInfo( id );
        StageLoader.Instance.SetStageAssetId( m_currentStageInfo.assetID );
    }

    //! 플레이 횟수를 설정합니다.
    //! @param  int     id      플레이할 아이디
    //! @param  int     cnt     플레이할 횟수
    public void SetStagePlayCnt( int id, int cnt )
    {
        if( m_dictStagePlayCnt.ContainsKey( id ) )
        {
            m_dictStagePlayCnt[ id ] = cnt;
        }
        else
        {
            m_dictStagePlayCnt.Add( id, cnt );
        }
    }

    public void ClearSingleStagePlayCnt()
    {
        StageInfo[] stageinfos = StageInfoManager.Instance.GetStageInfos();
        foreach (StageInfo info in stageinfos)
        {
            // Writes 0 for each listed stage rather than removing entries, so counts for ids
            // outside StageInfoManager's list are left as they are.
            SetStagePlayCnt( info.id, 0 );
        }
    }
    #endregion

    //! 현재 스테이지 한번 플레이 했다고 마킹한다.    
    public void PlayGame()
    {
        if (m_dictStagePlayCnt.ContainsKey(m_currentStageId))
        {
            m_dictStagePlayCnt[m_currentStageId]++;
        }
        else
        {
            // The first play of an id starts its count at 1 and later plays increment it; a stage
            // reset to 0 by ClearSingleStagePlayCnt goes to 1.
            m_dictStagePlayCnt.Add(m_currentStageId, 1);
        }
    }

    //! 플레이한 횟수를 가져옵니다.
    //! @return int 플레이 횟수
    public int GetStagePlayCnt(int id)
    {
        int result = 0;

        // TryGetValue sets result to 0 when the id is absent, so unknown ids read as 0 played.
        m_dictStagePlayCnt.TryGetValue(id, out result);

        return result;
    }

    #region Properity
    /// <summary>
    /// 클리어MAX FRAME
    /// </summary>
    public int CurrentStageMaxFrame  {    get { return m_currentStageInfo.maxFrame; }    }
    
    /// <summary>
    /// 현재 스테이지 인덱스
    /// </summary>
    public int CurrentStageId {    get { return m_currentStageId; }                     }
    
    /// <summary>
    /// 현재 스테이지
    /// </summary>
    public StageInfo CurrentStageInfo {    get { return m_currentStageInfo; }          }
    #endregion
}
