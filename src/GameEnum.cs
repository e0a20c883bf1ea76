//游戏枚举

//游戏模式（关卡数据中 1 为故事，2 为对战）
public enum GameMode { None, Story, Versus }

//AI难度
public enum AILevel { Null, Easy, Normal, Hard, Crazy }

//操作评级
public enum Grade { S, A, B, C, D }

//对手
public enum Opponent { NoPlayer, Player, Computer }

//轨迹
public enum Trajectory { Curve, Beeline }

//HUD类型
public enum HUDType { Scale }

//击球标记（Normal 与 Null 同值）
public enum Sign { Null, STRIKE, SPARE, MISS, Guttet, Normal = Null }

//玩家类型（Guest 同 Human，Computer 同 AI）
public enum PlayerType { Human, AI, Guest = Human, Computer = AI }

//对象池ID
public enum POOLID : byte {
	Scene = PrefabKey.UI.Number,
	SceneLast = PrefabKey.UI.NumberLast,
	Score = PrefabKey.UI.ScoreBorder,
	ScoreLast = PrefabKey.UI.ScoreBorderLast
}
