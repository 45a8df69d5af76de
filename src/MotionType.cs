/// <summary>
/// The kinds of motion a fighter plays, from idle through win.
/// </summary>
public enum MotionType { IDLE, ATTACK, HURT, DEAD, PREPARE, WIN }
