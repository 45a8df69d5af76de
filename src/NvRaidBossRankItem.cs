/*
 * Holds inspector-linked labels for one raid boss ranking row and its no-rank state.
 */
using UnityEngine;

public class NvRaidBossRankItem : MonoBehaviour {

	//玩家
	public	UILabel	rank_1;
	public 	UILabel	union_2;	
	public	UILabel	level_3;
	public	UILabel	master_4;
	public	UILabel	score_5;

	//无排名
	public	UILabel	noRank_6;
}
