using UnityEngine;

/// <summary>
/// Keeps the widget's colour at m_WidgetColor (the value an animation drives).
/// </summary>
public class NvUIWidgetAnimColorChange : MonoBehaviour
{
    public Color m_WidgetColor = Color.white;

    void LateUpdate()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = m_WidgetColor;
    }
}
