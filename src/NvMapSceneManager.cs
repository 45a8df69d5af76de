/*
 * On wake, creates a dialog layer named "WorldMapSceneLayer" at depth 1 and keeps it in a private
 * handler.
 */
using UnityEngine;

public class NvMapSceneManager : NvUIBaseSceneManager {
	
	private NvUIDialogLayerHandler m_handler;
	
	#region implemented abstract members of NvUIBaseSceneManager
	
	protected override void AwakeImpl()
	{
		m_handler = createDlgLayer("WorldMapSceneLayer");
		m_handler.depth=1;
	}
	
	#endregion
	
	public void openQuestViewDialog()	
	{

	}
	
}
