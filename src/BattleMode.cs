/// <summary>
/// Battle kinds; the area scene sets DungeonBattle just before loading the fight scene.
/// </summary>
public enum BattleMode { DungeonBattle, TrainBattle, PkBattle, TreasureHunt, FriendPk, ChanllegeInRaidBoss, InHome }
