/*
 * Holds an inspector-set gender flag, school number, name and background sprite; Start and Update
 * do nothing.
 */
using UnityEngine;

public class RegisterDataComponent : MonoBehaviour {

    public bool m_NinjaGender;
    public int m_NinjaSchool;
    public string m_NinjaName;

    public UISprite m_OnBg;

    void Start () {
    
    }

    void Update () {
    
    }
}
