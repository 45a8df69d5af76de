using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialogs of a UI root: each is made from its prefab (found by name in mDialogPrefabs) the
/// first time it is asked for, kept under the root, and opened or found by that name.
/// </summary>
public class NvUIDialogManager : MonoBehaviour
{
    public delegate void CreateDialogCallBack(NvUIDialogBase dlg);

    public GameObject[] mDialogPrefabs = new GameObject[0];

    private Dictionary<string, NvUIDialogBase> mDialogs = new Dictionary<string, NvUIDialogBase>();

    public NvUIDialogBase FindDialog(string name)
    {
        NvUIDialogBase dlg;
        if (mDialogs.TryGetValue(name, out dlg) && dlg != null)
        {
            return dlg;
        }
        return null;
    }

    public void CreateDialog(string name, CreateDialogCallBack callback)
    {
        NvUIDialogBase dlg = FindDialog(name);
        if (dlg == null)
        {
            GameObject prefab = null;
            foreach (GameObject p in mDialogPrefabs)
            {
                if (p != null && p.name == name)
                {
                    prefab = p;
                }
            }
            if (prefab == null)
            {
                Utility.DebugLogError("NvUIDialogManager: no dialog named " + name);
                return;
            }
            GameObject obj = Utility.Instantiate(prefab) as GameObject;
            obj.name = name;
            obj.transform.parent = transform;
            obj.active = false;
            dlg = obj.GetComponent<NvUIDialogBase>();
            mDialogs[name] = dlg;
        }
        if (callback != null)
        {
            callback(dlg);
        }
    }

    public void OpenDialog(string name, int effect, CreateDialogCallBack callback)
    {
        CreateDialog(name, delegate(NvUIDialogBase dlg)
        {
            dlg.openDialog();
            if (callback != null)
            {
                callback(dlg);
            }
        });
    }

    /// <summary>
    /// NGUI button message of a menu button named "&lt;dialog name&gt;Button": opens that dialog.
    /// </summary>
    void OnMenuButton(GameObject button)
    {
        OpenDialog(button.name.Substring(0, button.name.Length - "Button".Length), 0, null);
    }
}
