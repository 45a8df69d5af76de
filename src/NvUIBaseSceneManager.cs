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
}
