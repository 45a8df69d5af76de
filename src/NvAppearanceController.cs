using System.Collections.Generic;

/// <summary>
/// The appearances of the battle data file (what kind of chara and weapon, for the sounds).
/// </summary>
public class NvAppearanceController : Singlton
{
    private List<Appearance> mAppearances;

    void Awake()
    {
        mAppearances = NvSkillController.LoadTable<Appearance>("appearances");
    }

    public Appearance GetAppearance(int charId, int appearanceId)
    {
        foreach (Appearance app in mAppearances)
        {
            if (app.m_CharId == charId && app.m_AppearanceId == appearanceId)
                return app;
        }
        return null;
    }
}
