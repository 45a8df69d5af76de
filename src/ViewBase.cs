using UnityEngine;

/// <summary>
/// A screen's display: reaches its controller and, through it, the screen's models.
/// </summary>
public class ViewBase : MonoBehaviour
{
    public ControllerBase Controller { get; set; }

    public ModelBase findModel(string name)
    {
        return Controller != null ? Controller.findModel(name) : null;
    }
}
