using UnityEngine;

/// <summary>
/// The building-mode dialog that NvConstructionUIManager puts under the dialog camera.
/// </summary>
public class NvConstructionBuildDialog : MonoBehaviour
{
}
