/*
 * Assigns a fixed integer to each named command in a single enum, grouped loosely into blocks of
 * thousands by feature area. The explicit values, not the declaration order, define each member.
 * The numbers are not contiguous or sorted: several members are declared out of numeric order, and
 * a few take six-digit values that sit inside other blocks' ranges. Code that converts between
 * these members and plain integers depends only on the values, so renaming a member leaves such
 * conversions unchanged, while changing a number changes which integer maps to it.
 */
namespace NetworkUtils
{
	public enum ENetworkCmd
	{
		/// <summary>
		/// The smallest value, 1001, stands apart from the ten-thousands blocks that the other
		/// members use.
		/// </summary>
		eNC_MSG_TEST						 =1001,
		
		eNC_MSG_CREATE_SESSION               = 10000,
        /// <summary>
        /// Although declared among the 10000s, 100011 and 100012 are six-digit values. The raid
        /// boss members further down use 100001 to 100015 but skip 100011 to 100013, so no two
        /// members collide, and any new raid member must avoid these two numbers.
        /// </summary>
        eNC_MSG_REG_USER                     = 100011,
        eNC_MSG_RECOVER_ENERGY               = 100012,
        eNC_MSG_BLDG_CONSTRUCT               = 10001,
        eNC_MSG_GET_BLDG_LIST                = 10002,
        eNC_MSG_BLDG_UPGRADE                 = 10003,
        eNC_MSG_BLDG_SELL                    = 10004,
        eNC_MSG_BLDG_DETAIL                  = 10005,
        eNC_MSG_GET_BLDG_REQUIREMENTS        = 10006,
        eNC_MSG_BLDG_HARVEST                 = 10007,
        eNC_MSG_AUTHORIZE                    = 10008,
        eNC_MSG_SESSION_MOBAGE               = 10009,
        eNC_MSG_CREATE_TRANSCACTION          = 10010,
        eNC_MSG_COMMIT_TRANSCACTION          = 10011,
        eNC_MSG_HARVEST_CD                   = 10012,
        eNC_MSG_CHK_SESSION                  = 10013,

        eNC_MSG_FRIEND_LIST                  = 14000,
        eNC_MSG_FRIEND_LIST_ALL              = 14001,
        eNC_MSG_REQUEST_FRIEND               = 14002,
        eNC_MSG_REQUEST_FRIEND_CANCEL        = 14003,
        eNC_MSG_REFUSE_FRIEND                = 14004,
        eNC_MSG_ACCEPT_FRIEND                = 14005,
        eNC_MSG_DELETE_FRIEND                = 14006,
        eNC_MSG_SEARCH_BY_LV                 = 14007,
        eNC_MSG_SEARCH_BY_ID                 = 14008,

        eNC_MSG_CHALLENGE_INIT               = 15000,
        eNC_MSG_CHALLENGE_BILLBOARD          = 15001,


        /// <summary>
        /// The 20000s and 21000s are separate blocks: 21000 itself is unused, and the 21xxx members
        /// start at 21001.
        /// </summary>
        eNC_MSG_FIGHT_ROUND                  = 20000,
        eNC_MSG_ENTER_BATTLE_SCENE           = 20001,
        eNC_MSG_EXPLORE_DUNGEON              = 20002,
        eNC_MSG_PK_Battle                    = 20003,
        eNC_MSG_TRAIN_BATTLE                 = 20004,
        eNC_MSG_SKIP_BATTLE                  = 20005,
        eNC_MSG_BOSS_BATTLE_ASK_HELP         = 20006,
        

        eNC_MSG_RANKUP_DUNGENONLIST          = 21001,
        eNC_MSG_RANKUP_ACTION                = 21002,
        eNC_MSG_RANK_AUTOBATTLE              = 21003,

        eNC_MSG_QUEST_AvailQUESTLIST         = 30000,
        eNC_MSG_QUEST_CURRENTQUESTLIST       = 30001,
        eNC_MSG_QUEST_ACCEPT                 = 30002,
        eNC_MSG_QUEST_GIVEUP                 = 30003,
        eNC_MSG_QUEST_FINISH                 = 30004,
        eNC_MSG_QUEST_ALLQUESTLIST           = 30005,
        eNC_MSG_QUEST_AVAILANDCURRENTQUESTLIST = 30006,
        eNC_MSG_QUEST_REQUESTNEWDAILYQUEST = 30007,


        eNC_MSG_USER_STATUS                  = 40000,
        eNC_MSG_USER_MATERIAL_INVENTORY      = 40001,

        eNC_MSG_GET_WORLD_MAP                = 50000,
        eNC_MSG_GET_REGION_MAP               = 50001,
        /// <summary>
        /// 50002 is not assigned. Casting 50002 to this enum still compiles and runs, but it yields
        /// an unnamed value for which Enum.IsDefined returns false and ToString gives only the
        /// digits.
        /// </summary>
        eNC_MSG_AUTO_EXPLORE                 = 50003,
        eNC_MSG_DUNGEON_AVAIL                = 50004,
        

        eNC_MSG_CHARA_LIST                   = 60001,
        eNC_MSG_CHARA_EQUIPED_LIST           = 60002,
        eNC_MSG_CHARA_EQUIP_LIST_INBAG       = 60003,
        eNC_MSG_CHARA_EQUIP_PUT_ON           = 60004,
        eNC_MSG_CHARA_EQUIP_TAKE_OFF         = 60005,
        eNC_MSG_CHARA_EQUIP_SELL             = 60006,
        eNC_MSG_CHARA_EQUIP_STRENGTHEN       = 60007,
        eNC_MSG_CHARA_EQUIP_BUY              = 60008,
        eNC_MSG_CHARA_EXTEND_SLOT            = 60009,
        eNC_MSG_CHARA_CHANGE_POSITION        = 60010,
        /// <summary>
        /// 60011 is skipped here, in the same way as 50002 above.
        /// </summary>
        eNC_MSG_LINEAGE_CHARA                = 60012,
        eNC_MSG_FIRE_CHARA                   = 60013,


        eNC_MSG_CHARA_CRAFTED_LIST            = 61001,
        eNC_MSG_CHARA_CRAFT_LIST_INBAG        = 61002,
        eNC_MSG_CHARA_CRAFT_PUT_ON            = 61003,
        eNC_MSG_CHARA_CRAFT_TAKE_OFF          = 61004,
        eNC_MSG_CHARA_CRAFT_STRENGTHEN        = 61005,
        eNC_MSG_CHARA_CRAFT_SELL              = 61006,
        eNC_MSG_CHARA_CRAFT_BUY               = 61007,
        eNC_MSG_CHARA_CRAFT_EXCHANGE          = 61008,
        eNC_MSG_CHARA_CRAFT_CHANGE_SLOT       = 61009,
        
        
        eNC_MSG_CHARA_SCROLL_LIST             = 62001,
        eNC_MSG_CHARA_SCROLL_USE              = 62002,
        eNC_MSG_CHARA_SCROLL_USE_EQUIP        = 62003,
        eNC_MSG_CHARA_SCROLL_USE_CRAFT        = 62004,
        eNC_MSG_CHARA_SCROLL_USE_FUSE         = 62005,


        eNC_MSG_PET_CHANGE_POSITION			 = 63001,
		eNC_MSG_GET_RANDOM_CHARA_AND_PET		 = 63002,
		/// <summary>
		/// Declared before 63003 and 63004 but numbered 63005. Enum.GetValues orders by value, so
		/// it yields 63003, 63004, 63005 regardless of this declaration order.
		/// </summary>
		eNC_MSG_PET_STRENGTHEN					 = 63005,
		eNC_MSG_PET_ADVANCE					 = 63003,
		eNC_MSG_NINJA_EVOLUTION				 = 63004,

        eNC_MSG_SHOP_BUY                     = 70001,
        eNC_MSG_SHOP_SELL                    = 70002,
        eNC_MSG_GET_REWARD_BY_ITEM           = 70003,
        eNC_MSG_GET_REWARD_LIST              = 70004,
        eNC_MSG_USE_REWARD                   = 70005,
		eNC_MSG_USE_EVENT_REWARD              =70006,
		eNC_MSG_INVITE_INFO                  =70007,
		eNC_MSG_ENTER_INVITE_CODE            =70008,
		eNC_MSG_CODE_GIFT                    =70009,
        eNC_MSG_SHOP_ITEM_LIST               = 70010, // 道具式数据（变更)	
        eNC_MSG_IN_SHOP_BUY                  = 70011, // 商城购入
        eNC_MSG_GET_REWARD_BY_MULTI_ITEM     = 70012,

        // The money tree
        eNC_MSG_INIT_MONEY_TREE				= 70101,
        /// <summary>
        /// This block sits inside the 70000s range above 70012, leaving 70013 to 70100 free for the
        /// shop members above.
        /// </summary>
        eNC_MSG_SHAKE_MONEY_TREE			= 70102,
        eNC_MSG_WATER_MONEY_TREE			= 70103,
        
        
        eNC_MSG_GET_NOTICE                   = 80000,
        
        
        eNC_MSG_GET_COLLECTION_LIST          = 90000,
        eNC_MSG_GET_COLLECTION_HOLDERS       = 90001,
        eNC_MSG_COLLECTION_BATTLE            = 90002,
        /// <summary>
        /// 900021 is the largest value in the enum, above even the 140000s guild block, so
        /// value-ordered listings place it last rather than beside 90002.
        /// </summary>
        eNC_MSG_COLLECTION_REVENGE=900021,
        eNC_MSG_COLLECTION_BATTLE_HISTORY    = 90003,
        eNC_MSG_BUY_TRAP                     = 90004, 
        eNC_MSG_SET_TRAP                     = 90005,
        eNC_MSG_GET_COMP_REWARD              = 90006,
        eNC_MSG_RETRAIN                      = 90007,
        eNC_MSG_REPUTE_RANKING               = 90008,
        eNC_MSG_ACTIVITY_LIST                = 91001,

        eNC_MSG_GET_GIFT_LIST                = 91002,
        eNC_MSG_USE_GIFT                     = 91003,
        
        eNC_MSG_RAID_BOSS_AREA   =100001,        //BOSS数据取得
        eNC_MSG_TRIG_RAID_BOSS   =100002,        //BOSS开启条件
        eNC_MSG_RAID_BOSSLIST   =100003,        //BOSS列表
        eNC_MSG_RAID_BOSSDETAIL   =100004,        //BOSS详细(排行榜）
        eNC_MSG_RAID_BOSS_GIVEUP   =100005,        //放弃BOSS战
        eNC_MSG_RAID_BOSS_BATTLE   =100006,        //BOSS战
        eNC_MSG_TRIG_RAID_BOSS_FRIEND_GREET	 = 100007, 	//触发居民招募_送问候
        eNC_MSG_TRIG_RAID_BOSS_SECRET_PURCHASE	 = 100008,        //触发居民招募_买秘方
        eNC_MSG_RAID_BOSS_REWARD	 = 100009,        //领取BOSS排行奖励
        eNC_MSG_RAID_BOSS_RANK_GUILD	 = 100010,
        eNC_MSG_RAID_BOSS_RANK_PLAYER =          100014,
        eNC_MSG_RAID_BOSS_RANK_GUILD_MEMBER =   100015,
        
        /// <summary>
        /// The 110000s through 140000s blocks each start at a thousand-plus-one value, whereas
        /// several earlier blocks, such as 10000, 30000 and 80000, start exactly on a round
        /// thousand.
        /// </summary>
        eNC_MSG_SIGNDATA              = 110001,  //春节GM签到数据
        eNC_MSG_SIGNDAILY             = 110002,  //春节GM签到
        eNC_MSG_SIGNAGAIN             = 110003,  //春节GM补签
        eNC_MSG_SIGNGIFT              = 110004,  //春节GM签到领取连续签到奖励
        eNC_MSG_SIGNGIFTWEEK          = 110005,  //春节GM签到领取本周签到奖励
        
        eNC_MSG_HELP_INFO             = 120001,  //取得帮助信息
        /// <summary>
        /// These 11001 to 11005 members are declared after 120001 but numerically fall between
        /// 10013 and 14000. 11002 is unassigned.
        /// </summary>
        eNC_MSG_PROD_CHK = 11001,
        eNC_MSG_SESSION = 11003,
        eNC_MSG_WORLD_LIST = 11004,
        eNC_MSG_PLAYER_LOGIN = 11005,
        eNC_MSG_CHAT_COMMIT = 130001,  //聊天发送
        eNC_MSG_CHAT_GET_MSG  =130002, //取得聊天数据
        //新公会系统
        eNC_MSG_GUILD_LIST              	= 140001, // 公会排行取得
        eNC_MSG_GUILD_CREATE				= 140002, // 公会创建
        eNC_MSG_GUILD_MAIN					= 140003, // 公会数据（主界面）
        eNC_MSG_GUILD_BUILD					= 140004, // 公会建筑数据&升级
        eNC_MSG_GUILD_SIGN					= 140005, // 公会签到
        eNC_MSG_GUILD_DONATE				= 140006, // 公会捐助
        eNC_MSG_GUILD_MANAGE				= 140007, // 公会管理（公会名变更，公会广告变更）
        eNC_MSG_GUILD_APPLYJOIN             = 140008, // 申请加入公会
        eNC_MSG_GUILD_APPLYJOINHANDLE	  = 140009, // 入会申请管理（同意/拒绝）
        eNC_MSG_GUILD_QUIT					= 140010, // 脱盟
        eNC_MSG_GUILD_LEVELUP				= 140011,      //公会升级
        eNC_MSG_GUILD_SAVEMESSAGE 		= 140012, // 公会留言
        eNC_MSG_GUILD_ASSIGN						= 140013, // 职位任命
        /// <summary>
        /// No two members currently share a value, so a new member needs a number unused elsewhere:
        /// C# accepts duplicate values, and then ToString may return either name for that number.
        /// </summary>
        eNC_MSG_GUILD_DROP 						= 140014, // 驱逐
		
	}
}
