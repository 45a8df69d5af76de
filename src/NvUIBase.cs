using UnityEngine;

/// <summary>
/// Base of the game's UI elements: Awake hands on to AwakeImpl, and setVisible shows or hides the
/// element with its children.
/// </summary>
public class NvUIBase : MonoBehaviour
{
    void Awake()
    {
        AwakeImpl();
    }

    protected virtual void AwakeImpl()
    {
    }

    public virtual void setVisible(bool visible)
    {
        gameObject.SetActiveRecursively(visible);
    }
}
