/*
 * Achievement slot that hides its icon, downloads it from the achievement's URL and shows it once
 * a valid texture arrives; its object name comes from the sort value.
 */
using UnityEngine;

public class PanelPopupFriendProfileAchievementSlot : MonoBehaviour
{
    public UITexture texIcon;

    //##########################################################################################################

    public void Play(AchievementInfo info)
    {
        texIcon.gameObject.SetActive(false);

        WWWManager.Instance.LoadWWWAsync(info.iconUrl, true, false, OnIconTextureCallback);

        // NOTE : 자동정렬때문에, 이름을 순서번호로 설정해준다.
        name = string.Format("{0:000}", (-info.sort));
    }

    //##########################################################################################################

    void OnIconTextureCallback(WWWManager.WWWObject wwwObject)
    {
        // texIcon != null also fails once the slot has been destroyed, so a late download leaves a
        // removed slot alone.
        if (texIcon != null && WWWManager.IsSuccessWWWObject(wwwObject) && wwwObject.Texture != null)
        {
            texIcon.gameObject.SetActive(true);
            texIcon.mainTexture = wwwObject.Texture;
        }
    }
}
