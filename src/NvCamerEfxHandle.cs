/// <summary>
/// Something to run when a skill hits (Hit) or when its action is over (Over); once-only handles
/// are dropped after they ran.
/// </summary>
public class NvCamerEfxHandle
{
    public enum CameraEfxHandleType { Hit, Over }

    public delegate void Handler();

    public bool m_IsOnce;
    public Handler m_Handler;
    public CameraEfxHandleType m_CameraEfxHandleType;

    public NvCamerEfxHandle(bool isOnce, Handler handler, CameraEfxHandleType type)
    {
        m_IsOnce = isOnce;
        m_Handler = handler;
        m_CameraEfxHandleType = type;
    }
}
