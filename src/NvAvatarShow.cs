using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The stage of a character's avatar with its card: CreateAvatarShow builds the stage from its
/// prefab (once; after a Clear it only readies it again), CreateAvatar loads a character's avatar onto it (a blank placeholder here) and
/// raises eventOnAvatarLoaded when it is in.
/// </summary>
public class NvAvatarShow : NvUIBase
{
    public event OnElementTriggered eventOnAvatarLoaded;

    public GameObject mAvatarShowPrefab;
    public bool m_Avatarvis;

    private GameObject mShow;
    private bool mCreated;
    private NvUIImage mAvatar;
    private MonoBehaviour mConverScript;
    private MonoBehaviour mBGScript;

    /// <summary>
    /// The card front (NvCardProtrait) and background (NvCardBG) on the stage.
    /// </summary>
    public MonoBehaviour AvatarConverScript
    {
        get { return mConverScript; }
    }

    public MonoBehaviour AvatarBGScript
    {
        get { return mBGScript; }
    }

    public bool IsCreatOk()
    {
        return mCreated && mShow != null;
    }

    public void CreateAvatarShow(Utility.InstCallBack callback)
    {
        if (mShow == null)
        {
            mShow = Utility.Instantiate(mAvatarShowPrefab) as GameObject;
            mShow.name = mAvatarShowPrefab.name;
            mShow.transform.parent = transform;
            mConverScript = (MonoBehaviour)mShow.GetComponentsInChildren<NvCardProtrait>(true).FirstOrDefault() ?? mShow.GetComponentsInChildren<NvCardPetProtrait>(true).FirstOrDefault();
            mBGScript = mShow.GetComponentsInChildren<NvCardBG>(true).FirstOrDefault();
            Transform avatar = mShow.transform.Find("Avatar");
            mAvatar = avatar != null ? avatar.GetComponent<NvUIImage>() : null;
        }
        mCreated = true;
        if (callback != null)
        {
            callback(mShow);
        }
    }

    public void CreateAvatar(int charaId, int kind, int rank)
    {
        StartCoroutine(LoadAvatar("avatar_" + charaId));
    }

    private IEnumerator LoadAvatar(string avatarName)
    {
        yield return null;
        if (mAvatar != null)
        {
            mAvatar.spriteName = avatarName;
        }
        if (eventOnAvatarLoaded != null)
        {
            eventOnAvatarLoaded(this, avatarName);
        }
    }

    public override void setVisible(bool visible)
    {
        m_Avatarvis = visible;
        base.setVisible(visible);
    }

    /// <summary>
    /// Takes the avatar off the stage, which then waits for CreateAvatarShow again; destroy takes
    /// the stage away too, to be built anew.
    /// </summary>
    public void Clear(bool destroy)
    {
        mCreated = false;
        if (mAvatar != null)
        {
            mAvatar.spriteName = string.Empty;
        }
        if (destroy && mShow != null)
        {
            Destroy(mShow);
            mShow = null;
            mAvatar = null;
            mConverScript = null;
            mBGScript = null;
        }
    }
}
