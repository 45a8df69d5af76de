using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players who came to help against a world boss, one name per label.
/// </summary>
public class NvUIBattleBossHelperShowDlg : NvUIDialogBase
{
    public UILabel[] m_HelperLabels = new UILabel[0];

    public void SetHelper(List<UserBaseData> helpers)
    {
        for (int i = 0; i < m_HelperLabels.Length; i++)
            m_HelperLabels[i].text = helpers != null && i < helpers.Count ? helpers[i].nickname : string.Empty;
    }
}
