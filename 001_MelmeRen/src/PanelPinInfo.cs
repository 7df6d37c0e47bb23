/*
 * Mirrors the bowling system's pin states onto cover objects every frame. Update polls PinStates,
 * and UpdatePinCover redraws all covers only when no state was recorded yet or some entry differs.
 */
using UnityEngine;

public class PanelPinInfo : MonoBehaviour
{
    // 핀 커버들
    public GameObject[] pinCovers;
    public GameObject[] noPinCovers;
    // 이전에 갱신했던 핀 상태들
    bool[] m_lastPinState;
    
    void Update()
    {
        if (BowlingGameSystem.Instance == null)
        {
            return;
        }

        bool[] pinStates = BowlingGameSystem.Instance.PinStates;

        if (pinStates == null)
        {
            return;
        }

        // 이전 핀 상태가 없다면 바로 갱신한다.
        if (m_lastPinState == null)
        {
            UpdatePinCover(pinStates);
            return;
        }

        // 이전에 갱신했던 정보와 다르다면 변경한다.
        int max = pinStates.Length;

        for(int n = 0; n < max; n++)
        {
            if(pinStates[n] != m_lastPinState[n])
            {
                UpdatePinCover(pinStates);
                // One differing pin is enough, because UpdatePinCover redraws every pin.
                break;
            }
        }
    }

    // 핀 커버 정보를 갱신한다.
    void UpdatePinCover(bool[] pinStates)
    {
        int max = pinStates.Length;

        for(int n = 0; n < max; n++)
        {
            // Index n maps to pinCovers[n] and noPinCovers[n]; a true state shows the pin cover
            // and hides the no-pin cover.
            pinCovers[n].SetActive(pinStates[n]);
            noPinCovers[n].SetActive(!pinStates[n]);
        }

        m_lastPinState = pinStates;
    }
}
