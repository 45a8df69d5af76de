/*
 * Keeps a list of pending callbacks: SetTimer adds them, and each Update checks them all. A timer
 * whose listener is gone is dropped. A timer whose condition holds, or that has no condition, is
 * removed and then fired.
 */
using System.Collections.Generic;

/// <summary>
/// Runs a listener's callback once, on the first frame its condition holds.
/// </summary>
public class NvTimerController : Singlton
{
    public delegate void OnTimer(object arg);
    public delegate bool OnIsCanDo(object arg);

    private class Timer
    {
        public NvTimerListener listener;
        public OnTimer fire;
        public object arg;
        public OnIsCanDo canFire;
        public object condArg;
    }

    private List<Timer> mTimers = new List<Timer>();

    public void SetTimer(NvTimerListener listener, OnTimer fire, object arg, OnIsCanDo canFire, object condArg)
    {
        Timer t = new Timer();
        t.listener = listener;
        t.fire = fire;
        t.arg = arg;
        t.canFire = canFire;
        t.condArg = condArg;
        mTimers.Add(t);
    }

    void Update()
    {
        // Looping over a copy lets timers be removed during the pass. It also means a timer added
        // by a fired callback is first checked on the next frame.
        foreach (Timer t in mTimers.ToArray())
        {
            if (t.listener == null)
            {
                mTimers.Remove(t);
            }
            else if (t.canFire == null || t.canFire(t.condArg))
            {
                mTimers.Remove(t);
                t.fire(t.arg);
            }
        }
    }
}
