// Stand-in for SpriteManager 2's PackedSprite (the plugin is not available here): no art, playing and hiding do nothing.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
    public Camera renderCamera;
    public bool hideAtStart = false;
    public int defaultAnim = 0;
    public bool playAnimOnStart = false;

    public Camera RenderCamera { get { return renderCamera; } set { renderCamera = value; } }

    void Start() { if (hideAtStart) Hide(true); if (playAnimOnStart) PlayAnim(defaultAnim); }

    public void PlayAnim(int index) { }
    public void Hide(bool tf) { }
}
