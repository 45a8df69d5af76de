/// <summary>
/// idle is 0 and the default of an unset field.
/// </summary>
public enum fightstate { idle, prepare, move, fight, returnhome, hurt }
