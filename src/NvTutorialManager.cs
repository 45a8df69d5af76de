using UnityEngine;

/// <summary>
/// Holds the tutorial that is running, if any; none runs until one is started.
/// </summary>
public class NvTutorialManager : Singlton
{
    public NvTutorial CurrentTutorial { get; set; }

    public static NvTutorialManager getInstance()
    {
        return getInstance("NvTutorialManager") as NvTutorialManager;
    }
}
