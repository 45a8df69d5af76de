/*
 * Stores an anchor's depth offset in its local z position, scaled by 300. For example, depth 0.5
 * becomes z 150, and reading it back gives 150/300 = 0.5.
 */
using UnityEngine;

public static class NvNGUIExtension{

	private static readonly float DEPTH_FACTOR = 300.0f;
	
	public static float DepthOffset(this UIAnchor anchor)
	{
		return anchor.transform.localPosition.z/DEPTH_FACTOR;
	}
	
	public static void SetDepthOffset(this UIAnchor anchor,float newDepth)
	{
		anchor.transform.localPosition = new Vector3(anchor.transform.localPosition.x,
				anchor.transform.localPosition.y,
				newDepth*DEPTH_FACTOR);
	}
}
