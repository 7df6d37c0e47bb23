/*
 * Debug panel that stacks five 100-pixel buttons down the left edge. Each button sends one friend
 * request (invite, accept, refuse, block or unblock) through BKNetwork with hard-coded arguments.
 */
using UnityEngine;

public class testFriendManager : MonoBehaviour
{
    void OnGUI()
    {
        // GUI.Button returns true only on the OnGUI pass that registers the click, so each click
        // sends its request once.
        if (GUI.Button(new Rect( 0, 0, 100, 100), "InviteInGameFriendReq"))
        {
            BKNetwork.Instance.InviteInGameFriendReq( 1 );
        }
        if (GUI.Button(new Rect( 0, 100, 100, 100), "AcceptInviteInGameFriendReq"))
        {
            BKNetwork.Instance.AcceptInviteInGameFriendReq( "000000019", 220 );
        }
        if (GUI.Button(new Rect( 0, 200, 100, 100), "RefuseInviteInGameFriendReq"))
        {
            BKNetwork.Instance.RefuseInviteInGameFriendReq( "000000019", 220 );
        }
        if (GUI.Button(new Rect( 0, 300, 100, 100), "BlockFriendReq"))
        {
            BKNetwork.Instance.BlockFriendReq( "000000001" );
        }
        if (GUI.Button(new Rect( 0, 400, 100, 100), "UnBlockFriendReq"))
        {
            BKNetwork.Instance.UnBlockFriendReq( "000000001" );
        }
    }
}
