/// <summary>
/// Holds one mission's data and clear state: NotifyProgress records progress and sets isClear, and
/// GetDescriptionText builds the localized text, adding a counter for progress missions.
/// </summary>
public class MissionInfo
{
    public int id;
    public int type;
    public string value;
    public bool winFlag;
    public string descKey;

    public bool isProgress;
    public int progress;

    public bool isClear;

    public MissionInfo(int id, int type, string value, bool winFlag, string descKey, bool isProgress)
    {
        this.id = id;
        this.type = type;
        this.value = value;
        this.winFlag = winFlag;
        this.descKey = descKey;
        this.isProgress = isProgress;
        progress = 0;
        isClear = false;
    }

    public string GetDescriptionText()
    {
        // value fills the {0} placeholder; with value "5" and progress 2 the counter appended is
        // "(2/5)".
        string descText = string.Format(DesignDataLocalization.Instance.Get(descKey), value);
        if (isProgress)
        {
            return string.Format("{0}({1}/{2})", descText, progress, value);
        }

        return descText;
    }

    public void NotifyProgress(int progress)
    {
        this.progress = progress;

        // value must parse as an integer; only exact equality clears, so with "3" progress 3
        // clears but 4 does not.
        if (isProgress)
        {
            isClear = int.Parse(value) == progress;
        }
        else
        {
            isClear = true;
        }
    }

    public void Reset()
    {
        progress = 0;
        isClear = false;
    }
}
