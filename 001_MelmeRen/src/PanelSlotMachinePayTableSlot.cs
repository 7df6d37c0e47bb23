using UnityEngine;

/// <summary>
/// 페이테이블의 슬롯 페이지
/// </summary>
public class PanelSlotMachinePayTableSlot : MonoBehaviour
{
	/// <summary>
	/// 모든 슬롯 아이콘에 해당하는 스프라이트 이름
	/// </summary>
	public const string iconAnySpriteName = "IconAny";

	/// <summary>
	/// 첫번째 슬롯 스프라이트
	/// </summary>
	public UISprite spriteIcon1;

	/// <summary>
	/// 두번째 슬롯 스프라이트
	/// </summary>
	public UISprite spriteIcon2;

	/// <summary>
	/// 세번째 슬롯 스프라이트
	/// </summary>
	public UISprite spriteIcon3;

	/// <summary>
	/// 맥스칩 레이블
	/// </summary>
	public UILabel labelChip;

	
	/// <summary>
	/// 지정된 아이디로 표시
	/// </summary>
	public void Play(int id)
	{
		int icon0;
		int icon1;
		int icon2;
		SlotMachineInfoManager.Instance.GetIconInfo(id, out icon0 , out icon1, out icon2);
		ChangeSprite(spriteIcon1, icon0);
		ChangeSprite(spriteIcon2, icon1);
		ChangeSprite(spriteIcon3, icon2);
		// Shows each prize already multiplied by the maximum bonus.
		int chip = SlotMachineInfoManager.Instance.GetPrize(id) * SlotMachineInfoManager.Instance.MaxBonus;
		labelChip.text = Localization.instance.Get("Number", chip);
	}

	/// <summary>
	/// 스프라이트 변경
	/// </summary>
	private void ChangeSprite(UISprite sprite, int icon)
	{
		// Icon ids are one-based; zero or below means any icon.
		int i = icon - 1;
		if (i < 0)
		{
			sprite.spriteName = iconAnySpriteName;
		}
		else
		{
			sprite.spriteName = SlotMachineInfoManager.spriteName[i];
		}
		sprite.MakePixelPerfect();
	}
}
