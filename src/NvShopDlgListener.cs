/*
 * Loads the shop scene on demand and opens its NvShopDlg once. Update requests Scene_Shop from
 * SceneManager while no dialog is known, OnShopDlgSceneLoaded finds the dialog and its parent's
 * cameras, and the next Update enables those cameras and calls Open. The isLoadingDlg and
 * isDlgOpened flags stop repeats until Open resets them, and OnCloseDlg drops the reference once
 * the dialog destroys itself.
 */
using UnityEngine;
/**
* 商店界面
*/
public class NvShopDlgListener : MonoBehaviour
{
    private NvShopDlg m_ShopDlg = null;
    private Camera mCamera;
    private UICamera mUIcamera;

    private bool isLoadingDlg;
    private bool isDlgOpened;
    public bool isDlgClosed;

    void Update()
    {
        if (m_ShopDlg != null && !m_ShopDlg.IsOpened)
        {
            if (!isDlgOpened)
            {
                isDlgOpened = true;
                if (mCamera != null)
                {
                    mCamera.enabled = true;
                    mUIcamera.enabled = true;
                }
                m_ShopDlg.Open();
            }
        }
        else
        {
            // After OnCloseDlg, isLoadingDlg is still true, so no reload happens until Open clears
            // it.
            if (m_ShopDlg == null && !isLoadingDlg)
            {
                isLoadingDlg = true;
                var theSceneMgr = Singlton.getInstance("SceneManager") as SceneManager;
                theSceneMgr.AddScene("Scene_Shop", OnShopDlgSceneLoaded, true);
            }
        }
    }


    void OnShopDlgSceneLoaded(string sceneName)
    {
        if (sceneName == "Scene_Shop")
        {
            m_ShopDlg = FindObjectOfType(typeof(NvShopDlg)) as NvShopDlg;
            if (m_ShopDlg != null)
            {
                mCamera = m_ShopDlg.transform.parent.gameObject.GetComponent<Camera>();
                mUIcamera = m_ShopDlg.transform.parent.gameObject.GetComponent<UICamera>();
            }
        }
    }

    //回调
    public void OnCallShopDlgClose()
    {
        if (mCamera != null)
        {
            mCamera.enabled = false;
            mUIcamera.enabled = false;
        }
        isDlgClosed = true;
    }

    public void Open()
    {
        isDlgOpened = false;
        isLoadingDlg = false;
        isDlgClosed = false;
    }

    public void OnCloseDlg()
    {
        m_ShopDlg = null;
    }
}
