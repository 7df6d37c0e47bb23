/*
 * Builds the ball list by cloning a disabled template slot under a grid for each ball product,
 * skipping hidden products the player does not own. Each frame it then polls the equipped ball id
 * and the owned ball count, and calls UpdateState on every slot when either changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupChangeBallTapBall : MonoBehaviourObject
{
    public UIGrid uiGrid;

    public GameObject originalObject;

    int m_lastBallId;
    int m_lastBallCount;

    List<PanelPopupChangeBallSlot> m_listBallSlots = new List<PanelPopupChangeBallSlot>();

    void Start()
    {
        // The template is disabled so it never shows itself; each clone is activated in MakeSlot.
        originalObject.SetActive(false);
        MakeShopBallSlot();
        m_lastBallId = EquipmentManager.Instance.CurrentBallId;
        m_lastBallCount = EquipmentManager.Instance.BallCount;
    }

    void Update()
    {
        // 리프레쉬 체크
        int ballId = EquipmentManager.Instance.CurrentBallId;
        int ballCount = EquipmentManager.Instance.BallCount;
        // Equipping another ball or a purchase raising the count refreshes every slot, since both
        // the old and the new equipped slot need new buttons.
        if (ballId != m_lastBallId || m_lastBallCount != ballCount)
        {
            foreach (var panelSlot in m_listBallSlots)
            {
                panelSlot.UpdateState();
            }
        }
		m_lastBallId = ballId;
        m_lastBallCount = ballCount;
    }

    void MakeShopBallSlot()
    {
        foreach (var panelSlot in m_listBallSlots)
        {
            // Earlier slots are destroyed before rebuilding; on the first call from Start the list
            // is empty.
            DestroyImmediate(panelSlot.gameObject);
        }
        m_listBallSlots.Clear();

        var productArray = ShopInfoManager.Instance.GetBallProductInfo();

        // display type이 0인 값 -> 보유할때까지 리스트에 보여지지 않는다
        foreach (var product in productArray)
        {
            if (product.displayType == CommonDefine.ProductDisplayType.NoShow && !EquipmentManager.Instance.IsMyBall(product.ballId))
            {
                continue;
            }

            var obj = MakeSlot(product);
            Utility.SetParentSaveChildLocalTranform(uiGrid.transform, obj.transform);
        }

        uiGrid.sorted = true;
        uiGrid.Reposition();
    }

    GameObject MakeSlot(BallShopProductInfo info)
    {
        var obj = (GameObject)Instantiate(originalObject);
        var script = obj.GetComponent<PanelPopupChangeBallSlot>();
        script.Play(info);
        m_listBallSlots.Add(script);
        // The zero-padded viewId lets the grid's name sort follow viewId: 7 becomes "007" and
        // sorts before "012".
        obj.name = string.Format("{0:000}", info.viewId);
        obj.SetActive(true);
        return obj;
    }
}
