/*
 * Records bowling throws as Operation entries, keeps them in lists split by throw order, shows
 * them in a debug GUI and replays them, which is also how the AI bowls. BallControl's pitch and
 * motion events fill the pending NowOper, and GSM's score prompt completes it and files it into
 * Operations and one of the two group lists. OperateBowling replays an entry in a coroutine and
 * clears isRecord, so the score that follows is not recorded. AutoOperation chooses an entry from
 * the turn and the AI level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OperationManager : MonoBehaviour
{
    public static OperationManager Instance;
    /// <summary>
    /// Holds every loaded and recorded entry. OperationsFirst and OperationsSecond hold the same
    /// entries split by Order: 2 goes to the second list and any other value to the first.
    /// </summary>
    private List<Operation> Operations = new List<Operation>();
    private List<Operation> OperationsFirst = new List<Operation>();
    private List<Operation> OperationsSecond = new List<Operation>();
    /// <summary>
    /// The list the GUI shows and sorts; it only ever points at OperationsFirst or
    /// OperationsSecond.
    /// </summary>
    private List<Operation> OperationsTemp;
    private Operation[] OperationAsset;
    private float RecordTime;
    private Operation NowOper;
    private BallControl BallCtl;
    private GSM GSM;
    private Operation PlayOper;
    private const float MoveTime = 0.5f;
    public GUISkin Skin;
    public bool ShowUI = false;
    private bool[] Details;
    public bool RecordMode = true;
    /// <summary>
    /// Cleared before a replay so that the next score prompt is skipped once; RecordScore sets it
    /// back to true.
    /// </summary>
    public bool isRecord = true;
    private Vector2 scrollPositon = Vector2.zero;
    private bool SortIDAsc = true;
    private bool SortLvAsc = true;
    private bool SortSeAsc = true;

    void Start()
    {
        Instance = this;
        BallCtl = BallControl.Instance;
        GSM = global::GSM.Instance;
        Init();

        if (RecordMode)
        {
            // Numbering starts after the loaded entries, so 40 loaded entries give the new entry
            // ID 41.
            NowOper = new Operation(Operations.Count + 1);

            //Record Operation.
            BallControl.PitchEvent += PitchEvent;
            BallControl.MotionEvent += MotionEvent;
            global::GSM.ScorePrompt += RecordScore;
        }
    }

    void Init()
    {
        // The count check keeps a second Init from loading the data again. IDs are renumbered 1..n
        // in load order, with asset entries first, so the stored IDs are replaced.
        if (Operations.Count == 0)
        {
            //Load Data.
            OperationAsset = Persistence.LoadOperationAsset();
            if (OperationAsset != null)
            {
                Operations.AddRange(OperationAsset);
            }
            Operation[] opers = Persistence.LoadOperation();
            if (opers != null)
            {
                Operations.AddRange(opers);
            }

            //Init ID and Group.
            for (int i = 0, len = Operations.Count; i < len; i++)
            {
                Operation oper = Operations[i];
                oper.ID = i + 1;

                if (oper.Order == 2)
                {
                    OperationsSecond.Add(oper);
                }
                else
                {
                    OperationsFirst.Add(oper);
                }
            }
        }

        OperationsTemp = OperationsFirst;
    }

    /// <summary>
    /// Stores the pitch time so that MotionEvent can record the delay before the mid-throw push. A
    /// later motion overwrites an earlier one.
    /// </summary>
    void PitchEvent(Vector3 pos, Vector3 power)
    {
        RecordTime = Time.time;
        NowOper.SerPos = pos;
        NowOper.SerPow = power;
    }

    void MotionEvent(Vector3 pos, Vector3 power)
    {
        NowOper.MotTime = Time.time - RecordTime;
        NowOper.MotPow = power;
    }

    void RecordScore(Player player, int turnNumber, int hitArray)
    {
        if (!isRecord)
        {
            isRecord = true;
            return;
        }

        // turn.Index 1, 2 or 3 selects First, Second or Third; any other index leaves score 0 and
        // grade D. Grades: 10 is S, 8–9 is A, 5–7 is B, 1–4 is C and 0 is D.
        Turn turn = player.Turns[turnNumber];
        int score = 0;
        if (turn.Index == 1)
        {
            score = turn.First;
        }
        else if (turn.Index == 2)
        {
            score = turn.Second;
        }
        else if (turn.Index == 3)
        {
            score = turn.Third;
        }
        NowOper.Score = (byte)score;
        if (score == 10)
        {
            NowOper.Grade = Grade.S;
        }
        else if (score >= 8)
        {
            NowOper.Grade = Grade.A;
        }
        else if (score >= 5)
        {
            NowOper.Grade = Grade.B;
        }
        else if (score >= 1)
        {
            NowOper.Grade = Grade.C;
        }
        else
        {
            NowOper.Grade = Grade.D;
        }
        // Order is the turn index and decides the group: 2 goes to OperationsSecond, while 1 or 3
        // goes to OperationsFirst.
        NowOper.Order = (byte)turn.Index;
        NowOper.SetHitSign(hitArray);

        Operations.Add(NowOper);
        if (NowOper.Order == 2)
        {
            OperationsSecond.Add(NowOper);
        }
        else
        {
            OperationsFirst.Add(NowOper);
        }

        // A fresh object keeps the next throw from overwriting the one just stored; its ID follows
        // this one's, so a deleted row never makes it repeat an ID in use.
        NowOper = new Operation(NowOper.ID + 1);
    }

    void SaveOperations(List<Operation> opers)
    {
        Persistence.SaveOperation(opers.ToArray());

        Logger.INFO(string.Format("总共保存操作数据[{0}]条", opers.Count));
    }

    /// <summary>
    /// Writes only the entries whose ID matches no OperationAsset ID, so asset rows are not saved
    /// again. With no asset at all, the whole Operations list is written.
    /// </summary>
    void SaveOperationsSplit()
    {
        List<Operation> opersTemp = new List<Operation>();
        if (OperationAsset == null || OperationAsset.Length == 0)
        {
            opersTemp = Operations;
        }
        else
        {
            for (int i = 0, len = Operations.Count; i < len; i++)
            {
                Operation oper = Operations[i];
                bool exist = false;
                for (int j = 0, len1 = OperationAsset.Length; j < len1; j++)
                {
                    if (oper.ID == OperationAsset[j].ID)
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    opersTemp.Add(oper);
                }
            }
        }
        SaveOperations(opersTemp);
    }

    /// <summary>
    /// asc is flipped before sorting, and the comparison reads that same field, so the first click
    /// on a column sorts descending and each later click reverses it. The method then logs how many
    /// shown entries fall in each grade.
    /// </summary>
    void Sort(ref bool asc, System.Comparison<Operation> comparison)
    {
        asc = !asc;
        OperationsTemp.Sort(comparison);

        Dictionary<Grade, int> dict_temp = new Dictionary<Grade, int>();
        for (int i = 0, len = OperationsTemp.Count; i < len; i++)
        {
            Operation oper = OperationsTemp[i];
            if (dict_temp.ContainsKey(oper.Grade))
            {
                dict_temp[oper.Grade]++;
            }
            else
            {
                dict_temp.Add(oper.Grade, 1);
            }
        }
        foreach (KeyValuePair<Grade, int> kvp in dict_temp)
        {
            Debug.Log(string.Format("Grade:{0} Count:{1:D3}", kvp.Key, kvp.Value));
        }
    }

    void OnGUI()
    {
        if (ShowUI)
        {
            if (GUI.skin != Skin)
            {
                GUI.skin = Skin;
            }

            // The array is rebuilt whenever Operations changes size, so every open detail panel
            // closes after a record or a delete. Each slot is indexed by its row in the shown
            // list.
            if (Details == null || Details.Length != Operations.Count)
            {
                Details = new bool[Operations.Count];
            }

            int delIndex = -1;
            GUILayout.BeginArea(new Rect(0, 0, 480, 300));
            //Group.
            GUILayout.BeginHorizontal();
            // The active group's button is marked with >> and <<, and clicking either button
            // switches OperationsTemp.
            if (OperationsTemp == OperationsFirst)
            {
                if (GUILayout.Button(">>第1列表 [" + OperationsFirst.Count + "]<<", GUILayout.Width(180)))
                {
                    OperationsTemp = OperationsFirst;
                }
                else if (GUILayout.Button("第2列表 [" + OperationsSecond.Count + "]", GUILayout.Width(180)))
                {
                    OperationsTemp = OperationsSecond;
                }
            }
            else
            {
                if (GUILayout.Button("第1列表 [" + OperationsFirst.Count + "]", GUILayout.Width(180)))
                {
                    OperationsTemp = OperationsFirst;
                }
                else if (GUILayout.Button(">>第2列表 [" + OperationsSecond.Count + "]<<", GUILayout.Width(180)))
                {
                    OperationsTemp = OperationsSecond;
                }
            }
            // One button saves only the rows that did not come from the asset; the other writes
            // the full Operations list.
            if (GUILayout.Button("保存", GUILayout.Width(80)))
            {
                SaveOperationsSplit();
            }
            if (GUILayout.Button("合并", GUILayout.Width(80)))
            {
                SaveOperations(Operations);
            }
            GUILayout.EndHorizontal();

            //Sort.
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("ID" + (SortIDAsc ? "↓" : "↑"), GUILayout.Width(70)))
            {
                Sort(ref SortIDAsc, delegate(Operation o1, Operation o2) { return SortIDAsc ? o1.ID.CompareTo(o2.ID) : o2.ID.CompareTo(o1.ID); });
            }
            if (GUILayout.Button("Level" + (SortLvAsc ? "↓" : "↑"), GUILayout.Width(70)))
            {
                Sort(ref SortLvAsc, delegate(Operation o1, Operation o2) { return SortLvAsc ? o1.Grade.CompareTo(o2.Grade) : o2.Grade.CompareTo(o1.Grade); });
            }
            if (GUILayout.Button("Score" + (SortSeAsc ? "↓" : "↑"), GUILayout.Width(70)))
            {
                Sort(ref SortSeAsc, delegate(Operation o1, Operation o2) { return SortSeAsc ? o1.Score.CompareTo(o2.Score) : o2.Score.CompareTo(o1.Score); });
            }
            GUILayout.EndHorizontal();

            scrollPositon = GUILayout.BeginScrollView(scrollPositon, false, true);
            for (int i = 0, len = OperationsTemp.Count; i < len; i++)
            {
                Operation oper = OperationsTemp[i];
                GUILayout.BeginHorizontal();
                GUILayout.Box(oper.GetInfo(), GUILayout.Width(210));

                if (GUILayout.Button("数据", GUILayout.Width(80)))
                {
                    Details[i] = !Details[i];
                }

                if (GUILayout.Button("播放", GUILayout.Width(80)))
                {
                    OperateBowling(oper);
                }

                if (GUILayout.Button("删除", GUILayout.Width(80)))
                {
                    delIndex = i;
                }
                GUILayout.EndHorizontal();

                if (Details[i])
                {
                    GUILayout.Box(oper.GetFirst());

                    // HitArray is built from the stored HitSign the first time the details are
                    // shown.
                    if (oper.HitArray == null) oper.SetHitSign(oper.HitSign);
                    // Draws the pins as a triangle. Tracing end and start gives rows 7–10, then
                    // 4–6 indented 15, then 2–3 indented 30, then 1 indented 45. Pin k reads
                    // HitArray[k - 1] to choose style Bottle_1 or Bottle_0.
                    int end = 15, start = 11;
                    for (int j = 4; j > 0; j--)
                    {
                        end -= j + 1;
                        start -= j;

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(string.Empty, GUILayout.Width(15 * (4 - j)));
                        for (int k = start; k <= end; k++)
                        {
                            GUILayout.Label(k.ToString(), Skin.GetStyle("Bottle_" + (oper.HitArray[k - 1] ? "1" : "0")));
                        }
                        GUILayout.EndHorizontal();
                    }
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            // Deletion waits until the list is drawn, so the loop never changes it mid-iteration.
            // It removes the entry from Operations and from the shown group; storage changes only
            // when a save button is used.
            if (delIndex != -1)
            {
                Operation oper = OperationsTemp[delIndex];
                Operations.Remove(oper);
                OperationsTemp.RemoveAt(delIndex);
            }
        }
    }

    /// <summary>
    /// Clearing isRecord keeps the replayed throw's score out of the records, and player control is
    /// turned off for the replay.
    /// </summary>
    public void OperateBowling(Operation oper)
    {
        PlayOper = oper;

        isRecord = false;
        BallCtl.canControl = false;

        StartCoroutine(PerformOperation());
    }

    /// <summary>
    /// Eases the ball's x toward the recorded serve x by a factor of 2 × deltaTime each frame,
    /// holding y at the target and z at 0. It then snaps to the exact position before pitching.
    /// </summary>
    IEnumerator PerformOperation()
    {
        //ball move to position.
        Transform ball = BallCtl.mTran;
        Vector3 pos = PlayOper.SerPos;
        while (!MathD.isEqual(ball.position.x, pos.x))
        {
            float x = Mathf.Lerp(ball.position.x, pos.x, 2 * Time.deltaTime);
            ball.position = new Vector3(x, pos.y, 0);
            yield return 0;
        }
        ball.position = pos;

        //Pitch.
        BallCtl.PitchBall(PlayOper.SerPow);

        //Apply.
        if (PlayOper.MotTime > 0)
        {
            yield return new WaitForSeconds(PlayOper.MotTime);

            BallCtl.ApplyPower(PlayOper.MotPow);
        }
    }

    /// <summary>
    /// Turn index 0 or 2 draws from first-throw entries and 1 from second-throw entries; any other
    /// index plays nothing. isRecord is cleared even when nothing plays, and the result tells
    /// whether a throw started.
    /// </summary>
    public bool AutoOperation()
    {
        Turn turn = GSM.GetTurn();
        Operation oper = null;
        if (turn.Index == 0 || turn.Index == 2)
        {
            oper = GetOperFirst();
        }
        else if (turn.Index == 1)
        {
            oper = GetOperSecond();
        }

        if (oper != null)
        {
            OperateBowling(oper);
            Logger.INFO(string.Format("AI:Operate > ID:{0} Grade:{1}", oper.ID, oper.Grade));
        }

        isRecord = false;
        return oper != null;
    }

    Operation GetOperFirst()
    {
        Operation oper = null;
        // Range(0, 100) yields 0 to 99, so Hard asks for S on 0–10 (11%), A on 11–80 (70%) and B
        // on 81–99 (19%). Normal and Easy split the range the same way, and Crazy always asks for
        // S. An empty grade pool yields null.
        int random = UnityEngine.Random.Range(0, 100);

        switch (Data.UsersInfo.AILevel)
        {
            case AILevel.Crazy:
                oper = RandomOper(FindOpersByGrade(Grade.S));
                break;
            case AILevel.Hard:
                if (random <= 10)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.S));
                }
                else if (random <= 80)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.A));
                }
                else
                {
                    oper = RandomOper(FindOpersByGrade(Grade.B));
                }
                break;
            case AILevel.Normal:
                if (random <= 10)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.A));
                }
                else if (random <= 70)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.B));
                }
                else
                {
                    oper = RandomOper(FindOpersByGrade(Grade.C));
                }
                break;
            case AILevel.Easy:
                if (random <= 20)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.B));
                }
                else if (random <= 60)
                {
                    oper = RandomOper(FindOpersByGrade(Grade.C));
                }
                else
                {
                    oper = RandomOper(FindOpersByGrade(Grade.D));
                }
                break;
        }

        return oper;
    }

    Operation GetOperSecond()
    {
        Operation oper = null;
        int random = UnityEngine.Random.Range(0, 100);

        // Crazy always looks for an exact pin match. Hard tries one on 0–50 (51%) and otherwise
        // plays nothing. Normal matches on 0–20, plays a random second-throw entry on 21–70 and
        // nothing above that. Easy plays a random entry on 0–80.
        switch (Data.UsersInfo.AILevel)
        {
            case AILevel.Crazy:
                oper = FindMatching();
                break;
            case AILevel.Hard:
                if (random <= 50)
                {
                    oper = FindMatching();
                }
                break;
            case AILevel.Normal:
                if (random <= 20)
                {
                    oper = FindMatching();
                }
                else if (random <= 70)
                {
                    oper = RandomOper(OperationsSecond);
                }
                break;
            case AILevel.Easy:
                if (random <= 80)
                {
                    oper = RandomOper(OperationsSecond);
                }
                break;
        }

        return oper;
    }

    /// <summary>
    /// 从集合中随机挑选.
    /// </summary>
    Operation RandomOper(List<Operation> opers)
    {
        // Returns null for a null or empty list; the integer Random.Range excludes its upper
        // bound, so every index it returns is valid.
        if (opers == null || opers.Count == 0) return null;
        return opers[UnityEngine.Random.Range(0, opers.Count)];
    }

    /// <summary>
    /// 根据评级找出操作集合.
    /// </summary>
    List<Operation> FindOpersByGrade(Grade grade)
    {
        // Searches only the first-throw entries.
        List<Operation> temp = new List<Operation>();
        for (int i = 0, len = OperationsFirst.Count; i < len; i++)
        {
            if (OperationsFirst[i].Grade == grade)
            {
                temp.Add(OperationsFirst[i]);
            }
        }
        return temp;
    }

    /// <summary>
    /// 根据剩余的瓶子找最佳匹配.
    /// </summary>
    Operation FindMatching()
    {
        Operation oper = null;

        // Returns the first second-throw entry whose HitSign equals GSM's current unhit sign, or
        // null when none matches.
        int nowHitSign = GSM.GetUnHitSign();
        for (int i = 0, len = OperationsSecond.Count; i < len; i++)
        {
            Operation temp = OperationsSecond[i];
            if (temp.HitSign == nowHitSign)
            {
                oper = temp;
                break;
            }
        }

        return oper;
    }
}
