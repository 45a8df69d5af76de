using System;

/// <summary>
/// Watches the application's pause and resume; eventOnResume is raised when it comes back.
/// </summary>
public class NvKeyChecker : Singlton
{
    public event EventHandler eventOnResume;

    void OnApplicationPause(bool pause)
    {
        if (!pause && eventOnResume != null)
        {
            eventOnResume(this, EventArgs.Empty);
        }
    }
}
