/*
 * Creates one Player per entry in PlayTypes, giving each its index, type, turn count and the
 * matching child of the object tagged Ball, and passes turns from player to player. Static
 * GamePlays and GameTurnNumber, when set, replace the inspector values.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;
    public Player[] Players;
    public Player Player;
    public Turn[] Turns;
    public static PlayerType[] GamePlays;
    public static int GameTurnNumber;
    public static byte BallID1 = 0;
    public static byte BallID2 = 0;
    public PlayerType[] PlayTypes;
    public int TurnNumber;
    public int PlayerIndex = -1;

    void Start()
    {
        Instance = this;

        if (GamePlays != null)
        {
            PlayTypes = GamePlays;
            TurnNumber = GameTurnNumber;
        }

        Transform trans = GameObject.FindGameObjectWithTag("Ball").transform;
        Players = new Player[PlayTypes.Length];
        for (int i = 0, len = Players.Length; i < len; i++)
        {
            Players[i] = new Player(i, PlayTypes[i], TurnNumber, trans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides the previous player's ball and shows the next one's. It returns false only when it
    /// wraps back to player 0; the first call, from -1 to 0, returns true.
    /// </summary>
    public bool NextPlayer()
    {
        if (Player != null)
        {
            Player.Ball.SetActive(false);
        }

        bool switchTurn = false;
        PlayerIndex++;
        if (PlayerIndex < Players.Length)
        {
            switchTurn = true;
        }
        else
        {
            PlayerIndex = 0;
            switchTurn = false;
        }

        Player = Players[PlayerIndex];
        Player.Ball.SetActive(true);

        return switchTurn;
    }
}
