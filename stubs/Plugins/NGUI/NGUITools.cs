// Stand-in for NGUI 2.x NGUITools helpers (NGUI is not available here).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras) if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        for (Transform t = go.transform.parent; t != null && comp == null; t = t.parent) comp = t.gameObject.GetComponent<T>();
        return comp;
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}
