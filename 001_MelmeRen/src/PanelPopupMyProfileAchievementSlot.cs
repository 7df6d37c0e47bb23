/*
 * Shows one achievement icon, kept hidden until its download succeeds with a texture. The slot
 * object is renamed from the negated sort value, e.g. sort 7 gives "-007".
 */
using UnityEngine;

public class PanelPopupMyProfileAchievementSlot : MonoBehaviour
{
    public UITexture texIcon;

    public void Play(AchievementInfo info)
    {
        texIcon.gameObject.SetActive(false);
        WWWManager.Instance.LoadWWWAsync(info.iconUrl, true, false, OnIconTextureCallback);
        gameObject.name = string.Format("{0:000}", -info.sort);
    }

    void OnIconTextureCallback(WWWManager.WWWObject wwwObject)
    {
        if (texIcon != null && WWWManager.IsSuccessWWWObject(wwwObject) && wwwObject.Texture != null)
        {
            texIcon.gameObject.SetActive(true);
            texIcon.mainTexture = wwwObject.Texture;
        }
    }
}
