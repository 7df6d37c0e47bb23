/*
 * Rebuilds the recent-games list on each Play. Old slots are destroyed, then one clone of the
 * hidden template per LatestGameInfo is placed under the grid and filled, and the grid is
 * repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupMyProfileLastGameRecord : MonoBehaviour
{
    public UIGrid uiGrid;
    public GameObject originalObject;

    private List<GameObject> m_listSlot = new List<GameObject>();

    public void Play()
    {
        Clear();

        // Keeps the template itself out of the layout; each clone is switched on separately in
        // MakeSlot.
        originalObject.SetActive(false);

        AccountStatisticsManager.LatestGameInfo[] infos = AccountStatisticsManager.Instance.LatestGameInfos;

        int sortId = 0;

        foreach (AccountStatisticsManager.LatestGameInfo info in infos)
        {
            MakeSlot(info, sortId);
            sortId++;
        }
        uiGrid.Reposition();
    }

    private void Clear()
    {
        foreach (GameObject go in m_listSlot)
            Object.DestroyImmediate(go);

        m_listSlot.Clear();
    }

    private void MakeSlot(AccountStatisticsManager.LatestGameInfo info, int sortId)
    {
        GameObject newSlot = (GameObject)Object.Instantiate(originalObject);
        newSlot.SetActive(true);
        Utility.SetParentSaveChildLocalTranform(uiGrid.transform, newSlot.transform);
        PanelPopupMyProfileLastGameRecordSlot component = newSlot.GetComponent<PanelPopupMyProfileLastGameRecordSlot>();
        component.Play(info);

        // Zero-padded names follow the list order, e.g. the third game becomes "002", so name
        // order matches info order.
        newSlot.name = string.Format("{0:000}", sortId);
        m_listSlot.Add(newSlot);
    }
}
