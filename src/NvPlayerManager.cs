using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the current player and tells the field listeners when one of its fields changes.
/// </summary>
public class NvPlayerManager : Singlton
{
    private NvPlayer mCurrentPlayer = null;

    private Dictionary<string, List<IPlayerFieldValueListener>> mFieldListeners = new Dictionary<string, List<IPlayerFieldValueListener>>();

    public static NvPlayerManager getInstance()
    {
        return getInstance("NvPlayerManager") as NvPlayerManager;
    }

    /// <summary>
    /// Made on first use, with change notices on.
    /// </summary>
    public NvPlayer CurrentPlayer
    {
        get
        {
            if (mCurrentPlayer == null)
            {
                GameObject obj = new GameObject("CurrentPlayer");
                DontDestroyOnLoad(obj);
                mCurrentPlayer = obj.AddComponent<NvPlayer>();
                mCurrentPlayer.bChangeValueNotify = true;
            }
            return mCurrentPlayer;
        }
    }

    /// <summary>
    /// The listener is told the field's present value at once, then every change.
    /// </summary>
    public void AddPlayerValueListener(string fieldName, IPlayerFieldValueListener listener)
    {
        List<IPlayerFieldValueListener> list;
        if (!mFieldListeners.TryGetValue(fieldName, out list))
        {
            list = new List<IPlayerFieldValueListener>();
            mFieldListeners[fieldName] = list;
        }
        list.Add(listener);

        System.Reflection.FieldInfo field = typeof(NvPlayer).GetField(fieldName);
        if (mCurrentPlayer != null && field != null)
        {
            object value = field.GetValue(mCurrentPlayer);
            listener.OnPlayerFieldValueChange(fieldName, value, value);
        }
    }

    public void RemovePlayerValueListener(string fieldName, IPlayerFieldValueListener listener)
    {
        List<IPlayerFieldValueListener> list;
        if (mFieldListeners.TryGetValue(fieldName, out list))
        {
            list.Remove(listener);
        }
    }

    public void ChangePlayerValue(NvPlayer player, string fieldName, object oldValue, object newValue)
    {
        List<IPlayerFieldValueListener> list;
        if (player == mCurrentPlayer && mFieldListeners.TryGetValue(fieldName, out list))
        {
            foreach (IPlayerFieldValueListener listener in list.ToArray())
            {
                listener.OnPlayerFieldValueChange(fieldName, oldValue, newValue);
            }
        }
    }

    private ChargeSceneController mChargeController = null;
    private bool mChargeLoading = false;

    /// <summary>
    /// The charge dialogs' controller. The first ask loads its scene, so it is null until the
    /// scene is in.
    /// </summary>
    public ChargeSceneController ChargeController
    {
        get
        {
            if (mChargeController == null && !mChargeLoading)
            {
                mChargeLoading = true;
                (getInstance("SceneManager") as SceneManager).AddScene("Scene_Charge", OnChargeSceneLoaded, true);
            }
            return mChargeController;
        }
    }

    private void OnChargeSceneLoaded(string sceneName)
    {
        mChargeLoading = false;
        mChargeController = FindObjectOfType(typeof(ChargeSceneController)) as ChargeSceneController;
    }

    public string mCurrentArea;

    /// <summary>
    /// The world map area the player entered last; the area scene shows its dungeons.
    /// </summary>
    public void SetCurrentArea(string area)
    {
        mCurrentArea = area;
    }

    private int mDungeonId;

    /// <summary>
    /// The dungeon the player is entering; the fight asks the server for it.
    /// </summary>
    public void SetDungeonId(int dungeonId)
    {
        mDungeonId = dungeonId;
    }

    public int GetDungeonId()
    {
        return mDungeonId;
    }
}
