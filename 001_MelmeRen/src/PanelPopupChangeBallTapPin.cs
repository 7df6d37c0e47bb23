/*
 * Builds the pin list the same way the ball tab builds its list. A disabled template is cloned for
 * each pin product, and products flagged as hidden are skipped until owned. The equipped pin id
 * and the owned pin count are polled each frame, and every slot is refreshed when either changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupChangeBallTapPin : MonoBehaviourObject
{
    public UIGrid uiGrid;

    public GameObject originalObject;

    int m_lastPinId;
    int m_lastPinCount;

    List<PanelPopupChangePinSlot> m_listPinSlots = new List<PanelPopupChangePinSlot>();

    void Start()
    {
        originalObject.SetActive(false);
        MakeShopPinSlot();
        m_lastPinId = EquipmentManager.Instance.CurrentPinId;
        m_lastPinCount = EquipmentManager.Instance.PinCount;
    }

    void Update()
    {
        // 리프레쉬 체크
        int pinId = EquipmentManager.Instance.CurrentPinId;
        int pinCount = EquipmentManager.Instance.PinCount;
        // Owning a new pin or equipping another changes one of these two values and refreshes
        // every slot.
        if (pinId != m_lastPinId || m_lastPinCount != pinCount)
        {
            foreach (var panelSlot in m_listPinSlots)
            {
                panelSlot.UpdateState();
            }
        }
        m_lastPinId = pinId;
        m_lastPinCount = pinCount;
    }

    void MakeShopPinSlot()
    {
        foreach (var panelSlot in m_listPinSlots)
        {
            DestroyImmediate(panelSlot.gameObject);
        }
        m_listPinSlots.Clear();

        var productArray = ShopInfoManager.Instance.GetPinProductInfo();

        // display type이 0인 값 -> 보유할때까지 리스트에 보여지지 않는다
        foreach (var product in productArray)
        {
            // Here displayType is a bool, and false hides an unowned pin the way the NoShow type
            // hides a ball.
            if (product.displayType == false && !EquipmentManager.Instance.IsMyPin(product.pinId))
            {
                continue;
            }

            var obj = MakeSlot(product);
            Utility.SetParentSaveChildLocalTranform(uiGrid.transform, obj.transform);
        }

        uiGrid.sorted = true;
        uiGrid.Reposition();
    }

    GameObject MakeSlot(PinShopProductInfo info)
    {
        var obj = (GameObject)Instantiate(originalObject);
        var script = obj.GetComponent<PanelPopupChangePinSlot>();
        script.Play(info);
        m_listPinSlots.Add(script);
        // Zero-padded names let the grid's name sort follow viewId; for example, 45 becomes "045".
        obj.name = string.Format("{0:000}", info.viewId);
        obj.SetActive(true);
        return obj;
    }
}
