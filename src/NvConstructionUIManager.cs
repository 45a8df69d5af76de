/*
 * Common UI manager variant that can build the construction-mode build dialog. The dialog is
 * created on a new GameObject under the 2D dialog camera.
 */
using UnityEngine;

public class NvConstructionUIManager : NvCommonUIManager {
	
	
	// building mode ui
	private NvConstructionBuildDialog mConstructionDialog;
	

	#region Init NGUI UI
	public NvConstructionUIManager ()
	{
		
	}
	
	
	/// <summary>
	/// The local transform is reset after parenting, so the dialog sits at the camera transform's
	/// origin with no rotation and unit scale.
	/// </summary>
	private void initNGUIConstructionBuildDialog () {
		GameObject o = new GameObject ( "UIDialog" );
		mConstructionDialog = o.AddComponent < NvConstructionBuildDialog > ();
		o.transform.parent = mNGUI2DDialogCameraTr;
		
		o.transform.localPosition = Vector3.zero;
		o.transform.localRotation = Quaternion.identity;
		o.transform.localScale = Vector3.one;
	}
	#endregion
}
