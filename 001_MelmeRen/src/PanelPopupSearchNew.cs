/*
 * Player search popup. OnUpdate watches the focused input and swaps the enabled and disabled
 * search buttons when CanSearch's verdict changes. Search, started from the button or from submit,
 * skips repeats and invalid text, replaces the results with a searching placeholder and sends a
 * request. SearchPlayerAck then replaces those slots with one row per result or a no-result slot,
 * and every row lives in m_listSlot so it can be destroyed before the next rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using MelmeRen;

public class PanelPopupSearchNew : UIPopupPanel
{
    public UIInput inputSearch = null;
    public GameObject btnSearch = null;
    public GameObject btnSearchDisable = null;

    public GameObject searchUserOriginalSlot;
    public GameObject nowSearchingSlot;
    public GameObject noResultSlot;
    public UIGrid searchUseruiGrid;

    /// <summary>
    /// Last text checked by OnUpdate, so validation runs once per change.
    /// </summary>
    private string m_prevCheckText;
    /// <summary>
    /// Last text actually sent; Search ignores an identical query until OnIn resets this.
    /// </summary>
    private string m_prevSearchText;
    private string m_addUserName;

    private List<GameObject> m_listSlot = new List<GameObject>();

    public string AddUserName
    {
        get { return m_addUserName; }
        set { m_addUserName = value; }
    }



    /// <summary>
    /// Templates stay hidden, and search starts disabled to match the empty input. The ack handler
    /// is assigned with =, replacing any handler set earlier on BKNetwork.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(btnSearch).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel

        searchUserOriginalSlot.SetActive(false);
        nowSearchingSlot.SetActive(false);
        noResultSlot.SetActive(false);

        btnSearchDisable.SetActive(true);
        btnSearch.SetActive(false);

        BKNetwork.Instance.SearchPlayerAck = SearchPlayerAck;

        inputSearch.onSubmit += OnInputSearchSubmit;
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnSearch)
        {
            Search();
        }
    }

    void OnInputSearchSubmit(string inputString)
    {
        // 서치를 한다.
        Search();
    }

    /// <summary>
    /// All slots, including the searching placeholder, are cleared first; an empty result shows
    /// only the no-result slot.
    /// </summary>
    private void SearchPlayerAck(List<CSearchPlayerInfo> searchPlayers)
    {
        ClearSlot();

        if (searchPlayers.Count == 0)
        {
            MakeNoResultSlot();
        }
        else
        {
            foreach (CSearchPlayerInfo info in searchPlayers)
            {
                MakeSlot(info);
            }
        }

        searchUseruiGrid.sorted = true;
        searchUseruiGrid.Reposition();
    }

    /// <summary>
    /// Resets on every open so old text and results do not carry over and the same query can be
    /// sent again.
    /// </summary>
    protected override void OnIn (bool isFirstCall)
    {
        inputSearch.text = m_prevSearchText = m_prevCheckText = string.Empty;

        // 이전 슬롯 제거
        ClearSlot();
    }

    protected override void OnUpdate ()
    {
        // input이 선택 되었을 때만
        if (!inputSearch.selected)
        {
            // Button state therefore only updates while the field has focus.
            return;
        }

        // 같은 텍스트 라면
        if (m_prevCheckText == inputSearch.text)
        {
            return;
        }
        m_prevCheckText = inputSearch.text;

        // 검색가능 버튼 체크
        bool prevIsSearchEnable = btnSearch.activeSelf;
        bool nowIsSearchEnable = CanSearch(m_prevCheckText);

        // 버튼 활성 유무가 바뀌었을 경우
        if (prevIsSearchEnable != nowIsSearchEnable)
        {
            // The two buttons are toggled as a pair so exactly one of them shows.
            btnSearch.SetActive(nowIsSearchEnable);
            btnSearchDisable.SetActive(!nowIsSearchEnable);
        }
    }



    private void ClearSlot ()
    {
        foreach (GameObject obj in m_listSlot)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }

        m_listSlot.Clear();
    }

    private void MakeSlot (CSearchPlayerInfo info)
    {
        GameObject newSlot = (GameObject)GameObject.Instantiate(searchUserOriginalSlot);
        newSlot.SetActive(true);
        PanelPopupSearchNewPlayerSlot newSlotScript = newSlot.GetComponent<PanelPopupSearchNewPlayerSlot>();

        Utility.SetParentSaveChildLocalTranform(searchUseruiGrid.transform, newSlot.transform);
        newSlotScript.Play(info, this);
        m_listSlot.Add(newSlot);
    }

    private void MakeNowSearchingSlot ()
    {
        GameObject newSlot = (GameObject)GameObject.Instantiate(nowSearchingSlot);
        newSlot.SetActive(true);
        Utility.SetParentSaveChildLocalTranform(searchUseruiGrid.transform, newSlot.transform);
        m_listSlot.Add(newSlot);
    }

    private void MakeNoResultSlot()
    {
        GameObject newSlot = (GameObject)GameObject.Instantiate(noResultSlot);
        newSlot.SetActive(true);
        Utility.SetParentSaveChildLocalTranform(searchUseruiGrid.transform, newSlot.transform);
        m_listSlot.Add(newSlot);
    }

    /// <summary>
    /// For example, "ab" right after "ab" was sent does nothing, while "abc" clears the rows and
    /// sends a new request.
    /// </summary>
    private void Search ()
    {
        // 현재 텍스트
        string curText = inputSearch.text;

        // 이전 검색과 같다면 다시 검색하지 않는다.
        if (m_prevSearchText == curText)
        {
            return;
        }

        // 검색할 수 없으면 리턴
        if (CanSearch(curText) == false)
        {
            return;
        }

        // 검색한 결과를 기록한다.
        m_prevSearchText = curText;

        // 기존 슬롯 제거
        ClearSlot();

        // 검색중 슬롯
        MakeNowSearchingSlot();

        // 검색
        BKNetwork.Instance.ReqeuestSearchPlayer(curText);
    }

    /// <summary>
    /// Empty text counts as numeric with length 0, so it fails. For example, "123456789" passes,
    /// "12345" fails, "a" fails, and "ab" or "a1" pass as non-numeric text longer than one
    /// character.
    /// </summary>
    private bool CanSearch (string curText)
    {
        bool isInputNumeric = true;

        foreach (char c in curText)
        {
            if (char.IsDigit(c) == false)
            {
                isInputNumeric = false;
                break;
            }
        }

        // 숫자면 길이가 9여야 검색
        // 문자열이면 길이가 2이상이면 검색
        if (isInputNumeric)
        {
            if (curText.Length == 9)
            {
                return true;
            }
        }
        else
        {
            if (curText.Length > 1)
            {
                return true;
            }
        }

        return false;
    }
}
