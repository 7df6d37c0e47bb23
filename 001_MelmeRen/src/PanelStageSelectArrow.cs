/*
 * Drives the left and right stage arrows as hold-to-repeat buttons. A press fires the click
 * delegate at once, and while the button stays down OnUpdate fires it again every 0.3 seconds.
 * Releasing the button, disabling the object, or hiding the pressed arrow clears the pressed
 * state, which stops the repeat.
 */
using UnityEngine;

public class PanelStageSelectArrow : UIPopupPanel 
{
    const float clickUpdateDeltaTime = 0.3f;

    public delegate void ClickDelegate(bool isLeft);

    public GameObject btnLeft;
    public GameObject btnRight;
    ClickDelegate m_clickDelegate;

    float m_nextUpdateTime = 0.0f;

    bool m_isPress = false;
    /// <summary>
    /// Records which arrow was pressed last; UpdateClick sends it to the delegate and ShowLeft and
    /// ShowRight use it to decide whether hiding cancels the hold.
    /// </summary>
    bool m_isLastPressLeft = false;
    
    void Awake()
    {
        UIEventListener.Get(btnLeft).onPress = OnClickFunction;
        UIEventListener.Get(btnRight).onPress = OnClickFunction;
    }

    protected override void OnUpdate()
    {
        if (TimeHelper.time > m_nextUpdateTime)
        {
            UpdateClick();
        }
    }

    void OnDisable()
    {
        m_isPress = false;
    }

    void UpdateClick()
    {
        if (m_isPress)
        {
            if(m_isLastPressLeft)
            {
                if(m_clickDelegate != null)
                {
                    m_clickDelegate(true);
                }
            }
            else
            {
                if(m_clickDelegate != null)
                {
                    m_clickDelegate(false);
                }
            }
        }

        // Reset on every call, including a press or release, so the first repeat comes one full
        // interval after the press.
        m_nextUpdateTime = TimeHelper.time + clickUpdateDeltaTime;
    }

    public void SetClickDelegate(ClickDelegate clickDelegate)
    {
        m_clickDelegate = clickDelegate;
    }

    public void ShowLeft(bool isShow)
    {
        btnLeft.SetActive(isShow);

        // Hiding an arrow cancels the hold only when that arrow was the last one pressed, so
        // scrolling to an end stops the repeat.
        if (isShow == false && m_isLastPressLeft)
        {
            m_isPress = false;
        }
    }

    public void ShowRight(bool isShow)
    {
        btnRight.SetActive(isShow);

        if (isShow == false && m_isLastPressLeft == false)
        {
            m_isPress = false;
        }
    }

    void OnClickFunction(GameObject go, bool state)
    {        
        if(go == btnLeft)
        {
            m_isPress = state;
            m_isLastPressLeft = true;
            UpdateClick();
        }
        else if(go == btnRight)
        {
            m_isPress = state;
            m_isLastPressLeft = false;
            UpdateClick();
        }
    }
}
