/// <summary>
/// Tells the player that the chip grade fell: the grade held now, on the grade gauge (as PanelPopupGrade shows it).
/// </summary>
public class PanelPopupRankDown : PanelPopupGrade
{
}
