/*
 * One row of the invite list. Play binds it to a Facebook friend and the owning panel, requests
 * the profile picture and names the GameObject after the friend's ID. Clicks report back so the
 * panel can sync its select-all box.
 */
using UnityEngine;

public class PanelPopupRewardCenterInviteFriendsSlot : MonoBehaviour
{
    public UITexture texPicture = null;
    public UILabel lblUsername = null;
    public GameObject btnSelect = null;
    public UICheckbox checkboxSelect = null;

    private PanelPopupRewardCenter m_panelRewardCenter = null;
    private FacebookFriend m_info;

    public bool IsSelected
    {
        get { return checkboxSelect.isChecked; }
    }

    public string FacebookID
    {
        get { return m_info.facebookId; }
    }



    /// <summary>
    /// Must run before FacebookID is read, since m_info is set only here.
    /// </summary>
    public void Play (FacebookFriend info, PanelPopupRewardCenter panelRewardCenter)
    {
        UIEventListener.Get(btnSelect).onClick = OnClickFunction;

        m_panelRewardCenter = panelRewardCenter;

        m_info = info;

        FacebookManager.Instance.GetUserProfileTexture(info.facebookId, OnUserProfileTextureDelegate);
        lblUsername.text = info.name;
        gameObject.name = info.facebookId;
    }

    public void SetCheckbox (bool check)
    {
        checkboxSelect.isChecked = check;
    }



    private void OnClickFunction (GameObject go)
    {
        if (go == btnSelect)
        {
            m_panelRewardCenter.CheckSelectAllInviteFriends();
        }
    }

    /// <summary>
    /// The texture is applied only on success and only while texPicture is still assigned.
    /// </summary>
    private void OnUserProfileTextureDelegate(bool success, Texture2D texture)
    {
        if (success && texPicture != null)
        {
            texPicture.mainTexture = texture;
        }
    }
}
