/*
 * A plain holder pairing a resource name with an entity GameObject and a child GameObject.
 */
using UnityEngine;

public class NvEntity
{
    public GameObject m_EntityResObj;
    public string m_ResName;
    public GameObject m_ChildEntityResObj;
}
