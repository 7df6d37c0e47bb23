/*
 * Each frame, caches this object's UIWidget on first use and compares its color with white.
 */
using UnityEngine;

public class test2 : MonoBehaviourObject
{
    private UIWidget m_widget;

    // Update is called once per frame
    void Update()
    {
         if( m_widget == null )
        {
            m_widget = GetComponent<UIWidget>();
        }
        
        if( m_widget.color != Color.white )
        {
        }
    }
}
