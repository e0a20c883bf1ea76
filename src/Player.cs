/*
 * Pairs a player ID and type with a ball object, which is hidden on creation, and a row of turns
 * in which only the last is the final turn.
 */
using UnityEngine;

public class Player {
    //类型
    public PlayerType Type;
    //ID
    public int ID;
    //回合
    public Turn[] Turns;
    //球对象
    public GameObject Ball;

    public Player(int id, PlayerType type, int TurnNumber, GameObject ball) {
        ID = id;
        Type = type;

        Turns = new Turn[TurnNumber];
        for (int i = 0; i < TurnNumber; i++) {
            Turns[i] = new Turn(i, i == TurnNumber - 1);
        }

        Ball = ball;
        Ball.SetActive(false);
    }

    public int Sum {
        get {
            // Returns -1 until the last turn has been totalled, and throws if TurnNumber was 0.
            return Turns[Turns.Length - 1].Total;
        }
    }
}
