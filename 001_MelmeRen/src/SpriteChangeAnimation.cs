/*
 * Cycles a UISprite through spriteNames, switching once every delayTime seconds of TimeHelper
 * time, either in order or at random.
 */
using UnityEngine;

public class SpriteChangeAnimation : MonoBehaviour
{
    public UISprite uiSprite;
    public string[] spriteNames;
    public float delayTime;
    public bool isRand;

    private int m_spriteIndex;
    private float m_nextDelayTime;

    #region MONO_BEHAVIOUR
    private void Awake()
    {
        if (uiSprite == null)
        {
            uiSprite = GetComponent<UISprite>();
        }
    }

    private void Update()
    {
        UpdateSprite();
    }
    #endregion

    private void UpdateSprite()
    {
        if (m_nextDelayTime < TimeHelper.time)
        {
            m_nextDelayTime = TimeHelper.time + delayTime;
            if (isRand)
            {
                m_spriteIndex = Random.Range(0, spriteNames.Length);
            }
            else
            {
                // Steps forward and wraps to 0. For example, with 3 names and the index starting
                // at 0, the names shown are 1, 2, 0, 1.
                m_spriteIndex = (m_spriteIndex + 1) % spriteNames.Length;
            }

            uiSprite.spriteName = spriteNames[m_spriteIndex];
        }
    }
}
