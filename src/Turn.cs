/*
 * Tracks one bowling frame. Record takes each shot's pin count in order, sets a Sign and marks the
 * frame finished. CalculateTotal later fills in the cumulative Total from the previous frame's
 * Total plus any spare or strike bonus read from later frames in the same array. Total stays -1
 * until it can be computed, so callers retry earlier frames as more shots arrive.
 */
using UnityEngine;
//回合数据
public class Turn {
    //序号
    public int Number;
    //回合就是记录每一步分数
    public Sign Sign;
    //小计
    public int Total;
    //一局第一次score
    public int First;
    //一局第二次score
    public int Second;
    //第3次得分，只有第10局出现.
    public int Third;
    //轮到第几杆.
    public int Index;

    //是否是第10局
    public bool isLastTurn;
    //这一局是否结束了.
    public bool isFinish;

    //一个回合最多10杆.
    public const byte Max = 10;

    public Turn(int num, bool last) {
        Number = num;
        isLastTurn = last;
        //初始化==-1.
        Total = -1;
    }

    //一杆记录了获得了几次score，是Strike, SPare , Miss 或普通, score是此杆技术分数
    public void Record(int score) {
        // Index counts shots from 1, and Sign reflects only the latest shot.
        Index++;
        Sign = Sign.Null; //初始化标记

        //如果是10局模式, 需要三次机会
        if (isLastTurn) {
            //第一次机会.
            if (Index == 1) {
                First = score;
                if (First == 10) {
                    Sign = Sign.STRIKE;
                } else if (First == 0) {
                    Sign = Sign.Guttet;
                }
            } else if (Index == 2) {
                //第二次机会.
                Second = score;
                Sign = Sign.Null;
                // The final frame ends after two shots unless they reach 10 pins: 7 then 2
                // finishes, while 7 then 3 earns a third shot.
                if ((First + Second) < 10) {
                    isFinish = true;
                }

                if (Second == 10) {
                    Sign = Sign.STRIKE;
                } else if (Second == 0) {
                    Sign = Sign.MISS;
                } else if ((First + Second) == 10) {
                    Sign = Sign.SPARE;
                }
            } else if (Index == 3) {
                Third = score;
                if (Third == 10) {
                    Sign = Sign.STRIKE;
                } else if (Third == 0) {
                    Sign = Sign.MISS;
                }

                isFinish = true;
            }
        } else {
            if (Index == 1) {
                First = score;
                if (First == 10) {
                    Sign = Sign.STRIKE;
                    isFinish = true;
                } else if (First == 0) {
                    Sign = Sign.Guttet;
                }
            } else if (Index == 2) {
                Second = score;
                isFinish = true;
                // A spare is tested before a zero second shot; 4 then 0 leaves MISS, and 4 then 3
                // leaves Sign Null.
                if ((First + Second) == 10) {
                    Sign = Sign.SPARE;
                } else if (Second == 0) {
                    Sign = Sign.MISS;
                }
            }
        }
    }


    //计算合计.
    public bool CalculateTotal(Turn[] Turns) {
        // Already-totalled frames return true unchanged, and unfinished frames return false.
        bool isOk = isFinish && !(Total < 0);
        //不为-1，不需要计算.
        if (!isOk && isFinish) {
            //获取上一局分数.
            int preScore = Number > 0 ? Turns[Number - 1].Total : 0;

            //如果是最后一局时
            if (isLastTurn) {
                Total = First + Second + Third + preScore;

                isOk = true;
            } else {
                if (Sign == Sign.Null || Sign == Sign.MISS) {
                    Total = First + Second + preScore;

                    isOk = true;
                } else if (Sign == Sign.SPARE) {
                    // A spare's bonus is the next frame's first shot, so 6+4 followed by 3 adds 13
                    // to preScore.
                    Turn next = Turns[Number + 1];
                    if (next.Index >= 1) {
                        Total = next.First + First + Second + preScore;

                        isOk = true;
                    }
                } else if (Sign == Sign.STRIKE) {
                    Turn next = Turns[Number + 1];

                    // A strike needs the next two shots: either the next frame's two, or, when
                    // that frame was itself a strike, 10 plus the first shot of the frame after.
                    if (next.isFinish || next.Index >= 2) {
                        int nextNextScore = -1;

                        //如果下一局是最后一局，其中必包含下下局得分.
                        if (next.isLastTurn) {
                            nextNextScore = next.First + next.Second;
                        } else if (next.Index >= 2) {//不是最后一局，且下一局得分Index>=2已经出球.
                            nextNextScore = next.First + next.Second;
                        } else if (next.Sign == Sign.STRIKE) {
                            
                            next = Turns[Number + 2];
                            //一定要出，多出一球.
                            if (next.Index >= 1) {
                                // Strike, strike, then 7 gives 10+7 here, so Total is 27 plus
                                // preScore.
                                nextNextScore = 10 + next.First;
                            }
                        }

                        // If the frame after a double strike has no shot yet, Total stays -1 and
                        // false is returned.
                        if (nextNextScore >= 0) {
                            Total = nextNextScore + First + Second + preScore;

                            isOk = true;
                        }
                    }
                }
            }
        }


        return isOk;
    }
}
