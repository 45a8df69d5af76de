using UnityEngine;

/// <summary>
/// One dialog layer of a screen; a layer of higher depth sits nearer the camera.
/// </summary>
public class NvUIDialogLayerHandler : MonoBehaviour
{
    private int mDepth;

    public int depth
    {
        get { return mDepth; }
        set
        {
            mDepth = value;
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3(pos.x, pos.y, -value);
        }
    }
}
