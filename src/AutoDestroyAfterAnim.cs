using UnityEngine;

/// <summary>
/// Plays its object's animation once, then raises mOnFinsih and destroys the object, or, when
/// mbNeedDestroy is off, only hides it.
/// </summary>
public class AutoDestroyAfterAnim : MonoBehaviour
{
    public delegate void OnFinish();

    public event OnFinish mOnFinsih;

    public bool mbNeedDestroy = true;

    void Start()
    {
        animation.Play();
    }

    void Update()
    {
        if (!animation.isPlaying)
        {
            if (mOnFinsih != null)
            {
                mOnFinsih();
            }
            if (mbNeedDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActiveRecursively(false);
            }
        }
    }
}
