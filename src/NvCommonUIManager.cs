using UnityEngine;

/// <summary>
/// The system UI over every scene: the loading indicator, the input baffle and message boxes.
/// </summary>
public class NvCommonUIManager : Singlton
{
    public bool m_IsRequestingPlatform = false;

    private Transform mSystemUICamera;
    protected Transform mNGUI2DDialogCameraTr;
    private GameObject mLoadingIndicator;
    private GameObject mBaffle;

    public Transform SystemUICameraTransform
    {
        get { return mSystemUICamera; }
    }

    void Awake()
    {
        GameObject cam = new GameObject("SystemUICamera");
        cam.transform.parent = transform;
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        mSystemUICamera = cam.transform;
        mNGUI2DDialogCameraTr = mSystemUICamera;

        mLoadingIndicator = new GameObject("LoadingIndicator");
        mLoadingIndicator.transform.parent = mSystemUICamera;
        mLoadingIndicator.AddComponent<UILabel>().text = (getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("Loading");
        mLoadingIndicator.active = false;

        mBaffle = new GameObject("Baffle");
        mBaffle.transform.parent = mSystemUICamera;
        mBaffle.AddComponent<BoxCollider>();
        mBaffle.active = false;
    }

    public void ShowLoadingIndicator(bool show)
    {
        mLoadingIndicator.active = show;
    }

    public void EnableBaffle(bool enable)
    {
        mBaffle.active = enable;
    }

    public NvMessageBox showMessageBox(string msg, string title, NvMessageBox.EMessageBoxStyle style,
        NvMessageBox.OnMessageBoxResult callback = null, bool bModal = false, bool bAnimate = true,
        object userContext = null, object userData = null, bool bTopMost = false)
    {
        GameObject obj = Utility.Instantiate(NvGlobalFunc.ResourceLoad("UI Prefabs/Prefabs/Dialogs/MessageBox")) as GameObject;
        obj.name = "MessageBox";
        obj.transform.parent = mSystemUICamera;
        NvMessageBox box = obj.GetComponent<NvMessageBox>();
        box.Show(msg, title, style, callback, userContext);
        return box;
    }
}
