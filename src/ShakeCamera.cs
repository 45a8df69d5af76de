using UnityEngine;

/// <summary>
/// Shakes the scene camera along a direction for a time (the phone's vibration is a device
/// feature and stays off here).
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public Vector2 m_Dir = new Vector2(0, 1);
    public float m_Time = 0.3f;
    public float m_Amount = 5f;

    private Vector3 mOrigin;
    private float mLeft = 0f;

    public void Shake(Vector2 dir, float time, bool shakePhone)
    {
        if (mLeft <= 0)
            mOrigin = transform.localPosition;
        m_Dir = dir;
        mLeft = time;
    }

    public void Shake()
    {
        Shake(m_Dir, m_Time, false);
    }

    void Update()
    {
        if (mLeft <= 0)
            return;
        mLeft -= Time.deltaTime;
        float s = mLeft > 0 ? (Mathf.Sin(mLeft * 60f) * m_Amount) : 0f;
        transform.localPosition = mOrigin + new Vector3(m_Dir.x * s, m_Dir.y * s, 0);
    }
}
