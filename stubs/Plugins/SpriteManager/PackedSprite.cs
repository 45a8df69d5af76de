// Stand-in for SpriteManager 2's PackedSprite (the plugin is not available here): no art, an animation "plays" for 0.5 s of game time.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
    public Camera renderCamera;
    public bool hideAtStart = false;
    public int defaultAnim = 0;
    public bool playAnimOnStart = false;

    int mCurAnim = -1;
    float mAnimLeft;
    bool mHidden;

    public Camera RenderCamera { get { return renderCamera; } set { renderCamera = value; } }

    void Start() { if (hideAtStart) Hide(true); if (playAnimOnStart) PlayAnim(defaultAnim); }
    void Update() { if (mAnimLeft > 0f) { mAnimLeft -= Time.deltaTime; if (mAnimLeft <= 0f) mCurAnim = -1; } }

    public void PlayAnim(int index) { mCurAnim = index; mAnimLeft = 0.5f; }
    public void Hide(bool tf) { mHidden = tf; }
}
