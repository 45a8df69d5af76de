/*
 * Awake hooks every tab button's eventOnClick. The owner dialog's openDialog and closeDialog call
 * OnOwnerOpen and OnOwnerClose. These deactivate the other pages and open or close the page at
 * mCurrent. mCurrent is kept across closing, so the owner reopens on the tab last chosen.
 */
using UnityEngine;

/// <summary>
/// The tab control of a dialog: tab button i opens page i and closes the page that was open. The
/// owner dialog opens the current page with it and closes it with it.
/// </summary>
public class NvUITab : MonoBehaviour
{
    public NvUIDialogBase dialogOwner;
    public NvUIDialogBase[] mTabPages = new NvUIDialogBase[0];
    public NvUIButton[] mTabButtons = new NvUIButton[0];
    public int m_NumOfTabsNeedClosed = 0;

    private int mCurrent = 0;

    void Awake()
    {
        if (dialogOwner == null)
        {
            dialogOwner = GetComponent<NvUIDialogBase>();
        }
        foreach (NvUIButton button in mTabButtons)
        {
            button.eventOnClick += OnTabClicked;
        }
    }

    void OnTabClicked(object sender, object context)
    {
        int i = System.Array.IndexOf(mTabButtons, sender as NvUIButton);
        // A click on the current tab, or on a button with no matching page, does nothing.
        if (i >= 0 && i < mTabPages.Length && i != mCurrent)
        {
            // The value is 1 only while the old page's closeDialog runs during a tab switch, and 0
            // otherwise.
            m_NumOfTabsNeedClosed = 1;
            mTabPages[mCurrent].closeDialog();
            m_NumOfTabsNeedClosed = 0;
            mCurrent = i;
            OpenPage(mCurrent);
        }
    }

    void OpenPage(int i)
    {
        NvUIDialogTabPage page = mTabPages[i] as NvUIDialogTabPage;
        if (page != null)
        {
            // Giving a page its tab lets the page's LockTab enable or disable every tab button.
            page.mTab = this;
        }
        mTabPages[i].openDialog();
    }

    public void OnOwnerOpen()
    {
        for (int i = 0; i < mTabPages.Length; i++)
        {
            if (i != mCurrent)
            {
                mTabPages[i].gameObject.active = false;
            }
        }
        if (mCurrent < mTabPages.Length)
        {
            OpenPage(mCurrent);
        }
    }

    public void OnOwnerClose()
    {
        if (mCurrent < mTabPages.Length)
        {
            mTabPages[mCurrent].closeDialog();
        }
    }

    public void LockTab(bool islock)
    {
        foreach (NvUIButton button in mTabButtons)
        {
            button.setEnable(!islock);
        }
    }
}
