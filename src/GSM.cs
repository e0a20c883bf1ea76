/*
 * Runs a bowling round in one of two modes. In Versus, bottles that fall during a counting window
 * add to a count and a bit mask. Update runs a countdown, and when it ends the score is recorded
 * on the current turn, the prompt fires and the lane machine starts. The machine's lift-finished
 * event then moves to the next player or turn, or ends the game. In Story, each fallen bottle
 * lowers the bottle total and each pitch uses up a ball. A timer set by OutTurn or HitAllBottle
 * then calls Reset, which wins, loses or rebuilds the level.
 */
using UnityEngine;
using System.Collections;

//游戏状态管理器
public class GSM : MonoBehaviour {
	/*****委托事件*****/
		//分数提示对话框
		public static ScorePrompt ScorePrompt = null;
		//游戏结束
		public static GameOver GameOver = null;
		//下一回合
		public static NextTurn NextTurn = null;
	/******************/

	public static GSM Instance;

	public static GameMode GameMode;					//由主界面传值
	public GameMode Mode;										//读取模式
	public bool GamePlay = true;						//游戏是否进行

	public GameSetting Setting;							//关卡金钱设置

	[HideInInspector]
	public Bottle[] Bottles;								//保龄球数组

	private BallControl Ball;								//保龄球
	private PlayerManager playerManager;		//玩家管理器
	private AIPlayer AI;										//AI
	private BottleMachine Machine;					//保龄球道清理台

	private int Count;											//击打数统计
	private float CountTime;								//计分时长
	private bool isRecord;									//是否记录分数

	[RangeAtt(0,10)] public int TurnNumber;		//当前回合数
	public int HitArray;										//击中球瓶

	private const int RecordTime = 2;				//统计击中球瓶数计时时间

	public int BottleCount;									//当前场景球瓶总数
	public int BallCount;										//当前场景剩余球数
	public int ReliveCount;									//当前场景复活币金额对应数组元素下标

	private float OutTime;									//出局时长
	private const int OutDuring = 2;				//全击飞球瓶动画时间


	void Start () {
		Instance = this;

		Ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<BallControl>();

		GameObject[] bs = GameObject.FindGameObjectsWithTag("Bottle");
		Bottles = new Bottle[bs.Length];
		for(int i = 0, length = Bottles.Length; i < length; i++){
			Bottles[i] = bs[i].GetComponent<Bottle>();
		}
		BottleCount = Bottles.Length;

		Setting = Persistence.LoadGameSetting();

		// A value passed in from the main screen replaces the inspector Mode unless it is None.
		if(GameMode != GameMode.None) Mode = GameMode;

		if(Mode == GameMode.Versus){//对战模式
			playerManager = PlayerManager.Instance;
			playerManager.NextPlayer();

			AI = GetComponent<AIPlayer>();

			Machine = GameObject.FindGameObjectWithTag("Machine").GetComponent<BottleMachine>();

			Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Baffle"), LayerMask.NameToLayer("Ball"));//设置球瓶挡板层与球层碰撞减少计算

			// Sorting by Index puts Bottles in pin-position order, whatever order
			// FindGameObjectsWithTag returned.
			System.Array.Sort(Bottles, (Bottle b1, Bottle b2) => { return b1.Index.CompareTo(b2.Index); });//保龄球按点位排序

			BottleMachineEvent.LiftEndEvent += WorkFinish;//球道清理台工作完成事件
			Bottle.KnockDownEvent += KnockBottleVs;//保龄球被打倒事件
		}else if(Mode == GameMode.Story){//无尽模式
			BallCount = LevelManager.NowLevel.BallLimit;

			GameObject.FindGameObjectWithTag("Machine").SetActive(false);

			Bottle.KnockDownEvent += KnockBottleStory;

			// Each pitch uses one ball, and Reset reports a loss once BallCount reaches 0 while
			// bottles remain.
			BallControl.PitchEvent += (Vector3 pos, Vector3 power)=>{
				BallCount--;
			};
		}
	}

	//对战模式下保龄球被击倒
	private void KnockBottleVs(Bottle bottle){
		// Falls count only while a window is open, and each one restarts the 2-second timer, so
		// scoring happens 2 s after the last bottle falls. For example, bottles 1 and 3 set
		// HitArray to 1+4=5.
		if(isRecord){
			Count++;
			CountTime = RecordTime;
			HitArray += 1<<(bottle.Index - 1);
		}
	}

	//无尽模式下保龄球被击倒
	private void KnockBottleStory(Bottle bottle){
		BottleCount--;
	}

	//球道清理台工作完成事件
	private void WorkFinish(){
		Turn[] turns = playerManager.Player.Turns;
		Turn turn = turns[TurnNumber];

		bool isFinish = false;
		
		if(turn.isFinish){//当前回合结束
			bool next = playerManager.NextPlayer();
			// The turn index moves forward only when NextPlayer returns false.
			if(!next) TurnNumber++;

			// With a 10-entry Turns array, the game ends when TurnNumber reaches 10.
			isFinish = TurnNumber >= turns.Length;
			if(!isFinish){
				//下一回合开始从0开始计数
				if(NextTurn != null) NextTurn(TurnNumber, playerManager.PlayerIndex);
				Reset();//玩家或AI开始新一轮的回合
			}else{
				Ball.canControl = false;
			}
		}else{
			// The turn is not over, so only the ball returns and the standing bottles stay for the
			// next throw.
			Ball.ResetBall();
		}

		if(isFinish){
			if(GameOver != null) {
				GameOver(true);
			}
		} else {
			// In the last turn, a strike, a spare, or Index 2 with Second equal to 10 resets the
			// bottles.
			if(turn.isLastTurn){
				if(turn.Sign == Sign.STRIKE){//全中重新摆放
					Reset();
				}else if(turn.Sign == Sign.SPARE){
					Reset();
				}else if(turn.Index == 2 && turn.Second == 10){//全中重新摆放
					Reset();
				}
			}

			//控制保龄球特殊情况
			if(playerManager.Player.Type == PlayerType.AI){//AI
				Ball.canControl = false;
				AI.ControlBall();
			}else Ball.canControl = true;
		}
	}

	void Update () {
		//倒计时计分
		if(Mode == GameMode.Versus){
			ChangeCountTime();
		}else if(Mode == GameMode.Story){
			ChangeOutTime();
		}
	}

	/// <summary>
	/// 获得当前回合信息
	/// </summary>
	public Turn GetTurn(){
		Turn[] turns = playerManager.Player.Turns;
		return turns[TurnNumber];
	}

	/// <summary>
	/// 获得未击中的保龄球（只有对战模式下可用）
	/// </summary>
	public int GetUnHitSign(){
		// This uses the same bit layout as HitArray, so if only bottles 2 and 10 stand the result
		// is 2+512=514.
		int sign = 0;
		for(int i = 0, length = Bottles.Length; i < length; i++){
			if(!Bottles[i].isFall){
				sign += 1<<(Bottles[i].Index - 1);
			}
		}
		return sign;
	}

	//计分更新信息
	private void ChangeCountTime(){
		if(CountTime > 0){
			CountTime -= Time.deltaTime;
		}
		// The score is recorded only when the timer drops below zero. Setting both values back to
		// 0 leaves the timer idle, since 0 passes neither test.
		if(CountTime < 0){
			RecordScore(Count);
			CountTime = Count = 0;
		}
	}

	//更改局时
	//局时结束所有球瓶被击飞并开始下一局
	private void ChangeOutTime(){
		if(OutTime > 0){
			OutTime -= Time.deltaTime;
			if(OutTime <= 0){
				OutTime = 0;
				Reset();
			}
		}
	}
	
	//开始计分
	public void StartCountTime(){
		isRecord = true;

		CountTime = RecordTime;
		
		Ball.canControl = false;

		for(int i = 0, length = Bottles.Length; i < length; i++){
			// Bottles are made non-kinematic so the physics engine can knock them over once the
			// ball is thrown.
			Bottles[i].rigid.isKinematic = false;
		}
	}
	
	//统计保龄球倒了几个并记录分数
	private void RecordScore(int count){
		// This guard makes sure each counting window records its score once.
		if(!isRecord) return;
		isRecord = false;

		Turn[] turns = playerManager.Player.Turns;
		Turn turn = turns[TurnNumber];
		turn.Record(count);
		
		//提示
		if(ScorePrompt != null) ScorePrompt(playerManager.Player, TurnNumber, HitArray);
		HitArray = 0;

		//清理球道开始工作
		//双方玩家的一轮球如果全部击倒不做收球瓶和复位球瓶动作
		Machine.HandleBottles(!turn.isFinish);

		for(int i = 0, length = turns.Length; i < length; i++){
			// Totals are worked out turn by turn, stopping at the first turn whose CalculateTotal
			// returns false.
			if(!turns[i].CalculateTotal(turns)) break;
		}
	}

	//重置保龄球和摆瓶台
	private void Reset(){
		if(Mode == GameMode.Versus){
			Ball.ResetBall();
			StartCoroutine(ResetBottle());
		}else if(Mode == GameMode.Story){
			// The win is checked before the loss, so clearing the last bottles with the last ball
			// still counts as a win.
			if(BottleCount <= 0){
				Ball.canControl = false;
				if(GameOver != null) GameOver(true);
			}else if(BallCount <=0 ){
				Ball.canControl = false;
				if(GameOver != null) GameOver(false);
			}else{
				ResetLevel();
				Ball.canControl = true;
			}
		}
	}

	//关卡重置
	private void ResetLevel(){
		Ball.ResetBall();
		LevelManager.Instance.ResetLevel();
		for(int i = 0, length = Bottles.Length; i < length; i++){
			Bottle bottle = Bottles[i];
			if(bottle.isFall){
				// Fallen bottles are hidden instead of re-racked, since KnockBottleStory has
				// already taken them off BottleCount.
				bottle.mGo.SetActive(false);
			}
		}
	}

	//重置所有球瓶
	IEnumerator ResetBottle(){
		// The bottles reset one frame later, after the ball has been reset.
		yield return 0;
		for(int i = 0, length = Bottles.Length; i < length; i++){
			Bottles[i].ResetBottle();
		}
	}

	//复活
	public int ReliveGold(){
		int gold = 0;
		// The price steps through Setting.BallGold. With 3 prices, the fourth call returns 0 and
		// ReliveCount stops rising.
		if(ReliveCount < Setting.BallGold.Length){
			gold = Setting.BallGold[ReliveCount];
			ReliveCount++;
		}
		return gold;
	}

	//复活
	public void Relive(){
		ResetLevel();
		BallCount++;
		Ball.canControl = true;
		GamePlay = true;
	}

	//退出关卡
	public void OutTurn(float during = OutDuring){
		// Only Story mode's Update counts this down, and Reset runs when it reaches zero.
		OutTime = during;
		Ball.isRoll = false;
		Ball.Force.force = Vector3.zero;
		Ball.canControl = false;
		AudioManager.Stop(AudioList.Game_Roll);
	}

	//一轮结束，所有保龄球瓶技能击打的方式倒地
	public void HitAllBottle(){
		isRecord = true;

		if(OperationManager.Instance != null) OperationManager.Instance.isRecord = false;

		for(int i = 0, length = Bottles.Length; i < length; i++){
			Bottles[i].BeHit();
		}

		// Only Story mode runs the exit timer here; Versus scores through the counting window that
		// isRecord opens.
		if(Mode == GameMode.Story) OutTime = OutDuring;
	}
}
