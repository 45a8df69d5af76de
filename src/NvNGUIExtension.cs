using UnityEngine;

public static class NvNGUIExtension{

	/// <summary>
	/// Depth is kept as local z divided by 300, so depth 2 gives z 600.
	/// </summary>
	private static readonly float DEPTH_FACTORY = 300.0f;
	
	public static float DepthOffset(this UIAnchor achor)
	{
		return achor.transform.localPosition.z/DEPTH_FACTORY;
	}
	
	public static void SetDepthOffset(this UIAnchor achor,float newDepth)
	{
		achor.transform.localPosition = new Vector3(achor.transform.localPosition.x,
				achor.transform.localPosition.y,
				newDepth*DEPTH_FACTORY);
	}
}
