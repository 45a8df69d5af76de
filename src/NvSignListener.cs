/*
 * Loads and drives the sign dialog scene on demand. Open and Close only queue requests from Idle
 * or Null. Update then steps through loading, opening and closing, polling NvSignDlg until it
 * reports Opened or Closed. The first open loads Scene_Sign, and OnSignSceneLoaded finds the
 * dialog and its cameras and queues opening. When the dialog reports Closed, m_OnClose is raised
 * and the listener returns to Idle. OnClose resets to Null and drops the dialog reference, so the
 * next Open loads the scene again.
 */
using System;
using UnityEngine;

public class NvSignListener : MonoBehaviour
{
    public enum SignListenerState
    {
        Null = 0,

        WillLoad,
        Loading,

        WillOpen,
        Opening,

        WillClose,
        Closing,

        Idle,
    }

    private NvSignDlg mSignDlg  = null;

    private Camera mCamera      = null;
    private UICamera mUIcamera  = null;

    private SignListenerState mState            = SignListenerState.Null;

    private NvCommonUIManager m_CommonMgr       = null;

    // Use this for initialization
    void Start()
    {
        m_CommonMgr = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
    }

    // Update is called once per frame
    void Update()
    {
        switch (mState)
        {
            // The scene is loaded only when no dialog is known. Loading then waits for
            // OnSignSceneLoaded to move the state on.
            case SignListenerState.WillLoad:
                if (mSignDlg == null)
                {
                    SceneManager scnMgr = Singlton.getInstance("SceneManager") as SceneManager;
                    scnMgr.AddScene("Scene_Sign", OnSignSceneLoaded, true);

                    mState = SignListenerState.Loading;
                }
                else
                {
                    mState = SignListenerState.WillOpen;
                }
                break;

            // Re-enables the dialog's cameras before opening. Without a dialog it loops back to
            // WillLoad.
            case SignListenerState.WillOpen:
                if (mSignDlg != null)
                {
                    if (mCamera != null)
                    {
                        mCamera.enabled = true;
                    }

                    if (mUIcamera != null)
                    {
                        mUIcamera.enabled = true;
                    }

                    mSignDlg.Open();
                    mState = SignListenerState.Opening;
                }
                else
                {
                    mState = SignListenerState.WillLoad;
                }
                break;

            // Stays here until the dialog reaches Opened.
            case SignListenerState.Opening:
                if (mSignDlg.isOpened())
                {
                     mState = SignListenerState.Idle;
                }
                break;

            // Close2 returns false when the dialog is not Opened, and the listener then returns to
            // Idle without closing.
            case SignListenerState.WillClose:
                if (mSignDlg != null)
                {
                    if (mSignDlg.Close2())
                    {
                        mState = SignListenerState.Closing;
                    }
                    else
                    {
                        mState = SignListenerState.Idle;
                    }
                }
                else
                {
                    mState = SignListenerState.Null;
                }
                break;

            // m_OnClose is raised once, on the frame the dialog reports Closed.
            case SignListenerState.Closing:
                if (mSignDlg.isClosed())
                {
                    if (m_OnClose != null)
                    {
                        m_OnClose(this, EventArgs.Empty);
                    }

                    mState = SignListenerState.Idle;
			    }
                break;
        }
    }

    /// <summary>
    /// Forgetting the dialog makes the next WillOpen go through WillLoad and load the scene again.
    /// </summary>
    public void OnClose()
    {
        mState = SignListenerState.Null;
        mSignDlg = null;
    }

    public void Open()
    {
        if (mState == SignListenerState.Idle ||
            mState == SignListenerState.Null)
        {
            mState = SignListenerState.WillOpen;
        }
    }

    /// <summary>
    /// Also accepted from Null; WillClose goes back to Null while mSignDlg is null.
    /// </summary>
    public void Close()
    {
        if (mState == SignListenerState.Idle ||
            mState == SignListenerState.Null)
        {
            mState = SignListenerState.WillClose;
        }
    }

    /// <summary>
    /// Ignores other scene names. The cameras are read from the dialog's parent object, and
    /// WillOpen re-enables them.
    /// </summary>
    private void OnSignSceneLoaded(string sceneName)
    {
        if (sceneName == "Scene_Sign")
        {
            mSignDlg = FindObjectOfType(typeof(NvSignDlg)) as NvSignDlg;
            if (mSignDlg != null)
            {
                mCamera = mSignDlg.transform.parent.gameObject.GetComponent<Camera>();
                mUIcamera = mSignDlg.transform.parent.gameObject.GetComponent<UICamera>();

                mState = SignListenerState.WillOpen;
            }
        }
    }

    public System.EventHandler m_OnClose = null;
}
