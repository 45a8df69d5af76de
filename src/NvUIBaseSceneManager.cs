using UnityEngine;

/// <summary>
/// A screen's dialog layers: the subclass makes its layers in AwakeImpl, each a child object
/// holding an NvUIDialogLayerHandler.
/// </summary>
public abstract class NvUIBaseSceneManager : MonoBehaviour
{
    protected abstract void AwakeImpl();

    void Awake()
    {
        AwakeImpl();
    }

    public NvUIDialogLayerHandler createDlgLayer(string name)
    {
        GameObject layer = new GameObject(name);
        layer.transform.parent = transform;
        return layer.AddComponent<NvUIDialogLayerHandler>();
    }

    /// <summary>
    /// The dialog manager on the UI root of that name, or null.
    /// </summary>
    public NvUIDialogManager findUIDialogManager(string name)
    {
        GameObject root = GameObject.Find(name);
        return root != null ? root.GetComponent<NvUIDialogManager>() : null;
    }
}
