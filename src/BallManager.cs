/*
 * Loads the ball configuration into a static array on first need and shares it between both
 * lookups, which scan it in order and return the first match or null. Start then builds the
 * owned-ball list by mapping each of the user's stored IDs to its configured ball.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 保龄球内容管理
/// </summary>
public class BallManager : MonoBehaviour {
	public static Ball[] BallsData;//保龄球所用配置信息
	public static Ball[] BallsUnlock;//玩家保龄球具有情况

	/// <summary>
	/// 初始化保龄球
	/// </summary>
	void Start () {
		// FingBall may already have filled the array, so loading happens only while it is still
		// null.
		BallsData = BallsData ?? Persistence.LoadBall();
		InitUnlockBalls();
	}

	/// <summary>
	/// 根据名称返回对应保龄球
	/// </summary>
	public static Ball FingBall(string name){
		BallsData = BallsData ?? Persistence.LoadBall();

		Ball ball = null;
		for(int i = 0, length = BallsData.Length; i < length; i++){
			if(BallsData[i].Name == name) { ball = BallsData[i]; break; }
		}
		return ball;
	}

	/// <summary>
	/// 根据ID返回对应保龄球
	/// </summary>
	public static Ball FingBall(byte id){
		BallsData = BallsData ?? Persistence.LoadBall();
		
		Ball ball = null;
		for(int i = 0, length = BallsData.Length; i < length; i++){
			if(BallsData[i].ID == id) { ball = BallsData[i]; break; }
		}
		return ball;
	}

	/// <summary>
	/// 初始化玩家保龄球具有情况
	/// </summary>
	private void InitUnlockBalls(){
		List<byte> balls = Data.UsersInfo.BallIDs;
		BallsUnlock = new Ball[balls.Count];
		for(int i = 0, length = BallsUnlock.Length; i < length; i++){
			// An ID with no configured ball leaves a null entry at this position.
			BallsUnlock[i] = FingBall(balls[i]);
		}
	}
}
