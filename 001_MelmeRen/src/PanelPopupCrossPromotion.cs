/*
 * Shows a promotion image loaded from the first URL given to SetData. A tap opens the second URL,
 * reports a registration event and closes the popup. SetData must run before OnIn, which starts
 * the image download.
 */
using UnityEngine;

public class PanelPopupCrossPromotion : UIPopupPanel {

    public UITexture texImage;
    public GameObject btnImage;

    private string m_imgUrl;
    private string m_url;

    void Awake()
    {
        UIEventListener.Get(btnImage).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        WWWManager.Instance.LoadWWWAsync(m_imgUrl, true, false, OnIconTextureCallback);
    }

    public void SetData(string imgUrl, string url)
    {
        m_imgUrl = imgUrl;
        m_url = url;
    }

    void OnClickFunction(GameObject go)
    {
        if(go == btnImage)
        {
            Application.OpenURL(m_url);
            CrossPromotionManager.Instance.SendPromotionEvent(GalnevexCommon.CPM_EventType.Regist);
            Out();
        }
    }

    void OnIconTextureCallback(WWWManager.WWWObject wwwObject)
    {
        // The texture is assigned only when the widget still exists and the download succeeded
        // with an image; a failed load leaves the current texture in place.
        if(texImage != null && WWWManager.IsSuccessWWWObject(wwwObject) && wwwObject.Texture != null)
        {
            texImage.mainTexture = wwwObject.Texture;
        }
    }
}
