//游戏委托

//分数提示
public delegate void ScorePrompt(Player player, int turnNumber, int hitArray);
//游戏结束
public delegate void GameOver(bool isWin);
//下一回合
public delegate void NextTurn(int turn, int player);
//球瓶被击倒
public delegate void KnockDownEvent(Bottle bottle);
