/*
 * Keeps a skill's hit and over handles and runs those of one type on request, dropping once-only
 * ones as they run; AddHandle sets a handle's own type to the one given.
 */
using System.Collections.Generic;

public class NvCamerEfxHandleGroup
{
    private List<NvCamerEfxHandle> mHandles = new List<NvCamerEfxHandle>();

    public void AddHandle(NvCamerEfxHandle.CameraEfxHandleType type, NvCamerEfxHandle handle)
    {
        handle.m_CameraEfxHandleType = type;
        mHandles.Add(handle);
    }

    public void DoHandler(NvCamerEfxHandle.CameraEfxHandleType type)
    {
        // Walks a copy, so removing once-only handles or adding handles from a handler cannot
        // break the loop.
        foreach (NvCamerEfxHandle handle in mHandles.ToArray())
        {
            if (handle.m_CameraEfxHandleType != type)
                continue;
            if (handle.m_IsOnce)
                mHandles.Remove(handle);
            if (handle.m_Handler != null)
                handle.m_Handler();
        }
    }
}
