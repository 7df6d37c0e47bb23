using UnityEngine;

/// <summary>
/// Game-rule constants shared by the in-game code; the const values are compiled into callers, the
/// static fields can be changed at run time.
/// </summary>
public class BowlingDefine
{
	
	// 볼링 기본 설정값
	public const float ballMinimumSpeed 	= 1.5f;		// 기본 공 이동속도
	public const float nextRoundTimeDelay 	= 2.2f;		// 다음 골핑까지 소요시간
	public const int	maxFrame			= 10;		// 최대 프레임
	public const int	defaultPinCount		= 10;		// 기본 핀 개수
	public const int	throwCount			= 2;		// 프레임당 투구 횟수
	/// <summary>
	/// The last frame allows three throws instead of the usual two, so a frame loop must not assume
	/// throwCount everywhere.
	/// </summary>
	public const int	maxRoundThrowCount	= 3;		// 마지막 프레임 투구 횟수
	public const float	disableMinusHurdleTime= 50.0f;	// 마이너스 \\\ 비활성화 남은시간
	
	// 힘 관련 설정값
	public static float powerupBallMass 		= 2.0f;		// 파워핀을 맞췄을때 BALL 질량
	
	// 기울기 관련 설정값
	public const float 	tiltForce			= 10.0f;	// 기본 볼이 움직이는 힘
	public const int	networkUpdateRate	= 5;
	/// <summary>
	/// 0.2 seconds between updates equals five per second, matching networkUpdateRate.
	/// </summary>
	public const float	networkUpdateRateRealTime	= 0.2f;
	public const float	networkUpdateRateJumpRealTime	= 0.1f;
	public const float	networkUpdateStopAndGoCheckTime	= 0.3f;
	public const float	networkViewStartRate	= 1.2f;
	
	public const int	networkChatCount	= 36;
	
	public static float		defaultBallScale = 1.0f;	// 기본볼 사이즈
	public static float		sizeupBallScale = 1.5f;		// 사이즈 변경 볼 사이즈
	
	public const float			defaultChatTime = 4.0f;
	public const float			notifyChatTime		= 100.0f;
	
	public static Vector3		default_questionbox_position = new Vector3(0.0f, 0.0f, -15.0f);
	
	/// <summary>
	/// Message numbers chosen from for the post-game chat; order matters only if callers index into
	/// it.
	/// </summary>
	public static int[]		gameresult_chat_msg_numbers = new int[] { 10, 12, 15, 16, 19, 20, 22, 23, 26, 27, 28, 30, 31, 8, 9 };
	
	public const int		tutorialPlayCount		= 1;
	public const int		latestGameCount			= 5;
	
	// Fullbanner 광고 시작게임과 종료게임 설정값 ( 시작게임 1회 실행시 ), ( 종료게임 5회 실행시 ) 
	public const int		admob_fullbanner_startgame_dailycount = 1;
	public const int		admob_fullbanner_startgame_limitlevel = 3;
	public const int		admob_fullbanner_startgame_playcount = 1;
	public const int		admob_fullbanner_exitgame_count = 5;
	public const int		admob_fullbanner_exitgame_limitlevel = 5;
	public const float		requestOnlineFriendStageInfoDelayTime = 300.0f;
	
	// 침묵의 사냥꾼  설정값 ( 레벨 3 이상부터 게임 3회 이상시 )
	public const int		nonbu_limitlevel = 3;
	public const int		nonbu_limitplaycount = 3;
	
	// 패키지 특가상품 설정값 ( 레벨 5 이상부터 게임 5회 이상시 )
	public const int		packageoffer_limitlevel = 5;
	public const int		packageoffer_limitplaycount = 5;
	public const int		singleplay_tutorial_playcount = 3;
	
	public const float		hurryup_tutorial_start_remaintime = 2.0f;
	/// <summary>
	/// A localization key, not display text; it must exist in the string table.
	/// </summary>
	public const string		hurryup_tutorial_text = "Game_Chat_29";
	
	// 오토슬롯 
	public const int		autoslot_playcount = 10;
	
	// Fiksu Custom Event
	public const int		fiksu_customevent_level = 5;
	
	// 광고제거 상품아이디
	public const string 			adfree_productid = "com.valredor.bowlingking.adfree";
	
	// 기준 ping
	public const float		user_ping_time = 2.0f;
	// good Localized 기준 : 100ms ~
	public const int		good_ping = 100;
	// bad Localized 기준 : 600ms ~
	public const int		bad_ping = 600;
	// fair Localized : 이후
}
