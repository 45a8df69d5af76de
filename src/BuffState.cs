/// <summary>
/// Buff states; a BuffInstance in any state but BF_ACTION is finished at once.
/// </summary>
public enum BuffState { BF_NONE, BF_BEFORE, BF_ACTION, BF_WAIT, BF_OVER }
