/*
 * On wake, creates a dialog layer named "Default Layer" at depth 0 and exposes it read-only as
 * defaultLayer.
 */
using UnityEngine;

public class NvGameUISceneManager : NvUIBaseSceneManager 
{
    private NvUIDialogLayerHandler m_defaultLayer;
    public NvUIDialogLayerHandler defaultLayer
    {
        get{return m_defaultLayer;}
    }

    protected override void AwakeImpl()
    {
        m_defaultLayer=createDlgLayer("Default Layer");
        m_defaultLayer.depth = 0;
    }

}
