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

    /// <summary>
    /// The per-frame work of an element; runs while its object is active.
    /// </summary>
    protected virtual void lazyUpdateImpl()
    {
    }

    protected void lazyUpdate()
    {
        lazyUpdateImpl();
    }

    void Update()
    {
        lazyUpdate();
    }

    /// <summary>
    /// The element on the child at path below this one, or null.
    /// </summary>
    public NvUIBase findChild(string path)
    {
        Transform child = transform.Find(path);
        return child != null ? child.GetComponent<NvUIBase>() : null;
    }
}
