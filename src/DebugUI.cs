/*
 * Debug panel wired to a UI root: clicking the root shows or hides the panel. Its buttons knock
 * down all pins, advance the saved stage, switch profiler modes, swap pin colliders and toggle the
 * operation overlay, while a slider sets the AI level. If the root object is inactive at
 * construction, nothing is wired and Active stays false, which also disables the F1/F2 keys
 * handled in ShowUI.
 */
using UnityEngine;

public class DebugUI
{
    Transform UITran;
    public bool Active = true;
    GameObject DebugPanel;
    UIPlayTween Tween;
    UILabel Level;
    UISlider AISlide;
    UILabel AILab;

    public DebugUI(Transform mTran)
    {
        UITran = mTran;

        if (!UITran.gameObject.activeSelf)
        {
            Active = false;
            return;
        }

        DebugPanel = UITran.Find("DebugPanel").gameObject;
        Tween = UITran.Find("DebugPanel").GetComponent<UIPlayTween>();
        UIEventListener.Get(UITran.gameObject). onClick = (sender) => {
            if (DebugPanel.activeSelf)
            {
                UIController.Hide(Tween);
            }
            else
            {
                UIController.Show(Tween);
            }
        };
        Level = UITran.Find("DebugPanel/Unlock/Text").GetComponent<UILabel>();
        // Scene and level are stored zero-based and shown one-based, e.g. scene 0 level 2 reads
        // 1-3.
        Level.text = ( Data.UsersInfo.Scene + 1 ) + "-" + ( Data.UsersInfo.Level + 1 );
        AISlide = UITran.Find("DebugPanel/AILevel").GetComponent<UISlider>();
        AILab = UITran.Find("DebugPanel/AILevel/Text").GetComponent<UILabel>();
        AILab.text = "AI:" + Data.UsersInfo.AILevel;
        // Slider positions are quarters, so the level's integer value divided by 4 places the
        // handle, and SetAILevel maps those quarters back.
        AISlide.value = (int)Data.UsersInfo.AILevel / 4f;

        UIEventListener.Get(UITran.Find("DebugPanel/AllHit").gameObject).onClick =(sender) => {
            GSM.Instance.HitAllBottle();
        };
        UIEventListener.Get(UITran.Find("DebugPanel/Unlock").gameObject).onClick = (sender) => {
            UnlockLevel();
        };
        UIEventListener.Get(UITran.Find("DebugPanel/AnalyzerSystem").gameObject).onClick = (sender) => {
            Analyzer.SetMode(Analyzer.Mode.SystemInfo);
        };
        UIEventListener.Get(UITran.Find("DebugPanel/AnalyzerMemory").gameObject).onClick = (sender) => {
            Analyzer.SetMode(Analyzer.Mode.Memory);
        };
        UIEventListener.Get(UITran.Find("DebugPanel/Collider").gameObject).onClick = (sender) => {
            SwitchCollider();
        };
        UIEventListener.Get(UITran.Find("DebugPanel/Operation").gameObject).onClick = (sender) => {
            OperationManager.Instance.ShowUI = !OperationManager.Instance.ShowUI;
        };

        // Applied only when a drag ends, not on every value change.
        UITran.Find("DebugPanel/AILevel").GetComponent<UISlider>().onDragFinished += new UIProgressBar.OnDragFinished(SetAILevel);
    }

    public void ShowUI()
    {
        if (!Active)
        {
            return;
        }

        // GetKeyDown is true only on the frame the key goes down, so this needs calling every
        // frame to catch F1 and F2.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            OperationManager.Instance.ShowUI = !OperationManager.Instance.ShowUI;
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 解锁当前关卡以上一关，并把存档改为当前位置
    /// </summary>
    void UnlockLevel()
    {
        Data.UserInfo mInfo = Data.UsersInfo;
        // Past the last scene (every level cleared) there is nothing left to unlock.
        if (LevelManager.Scenes.Length > mInfo.Scene)
        {
            mInfo.Level++;
            // Example: with 3 levels in scene 0, level 2 becomes 3, which rolls over to scene 1
            // level 0, shown as 2-1.
            if (mInfo.Level >= LevelManager.Scenes[mInfo.Scene].Levels.Count)
            {
                mInfo.Scene++;
                mInfo.Level = 0;
            }
        }
        Level.text =  (mInfo.Scene + 1) + "-" + (mInfo.Level + 1);
    }

    /// <summary>
    /// 调整AI难度
    /// </summary>
    void SetAILevel()
    {
        Data.UserInfo mInfo = Data.UsersInfo;
        // These are exact float comparisons: a slider value between the quarter steps matches no
        // branch and leaves the level unchanged, though the label is still rewritten.
        if (AISlide.value == 0)
        {
            mInfo.AILevel = AILevel.Null;
        }
        else if (AISlide.value == 0.25f)
        {
            mInfo.AILevel = AILevel.Easy;
        }
        else if (AISlide.value == 0.50f)
        {
            mInfo.AILevel = AILevel.Normal;
        }
        else if (AISlide.value == 0.75f)
        {
            mInfo.AILevel = AILevel.Hard;
        }
        else if (AISlide.value == 1)
        {
            mInfo.AILevel = AILevel.Crazy;
        }
        AILab.text = "AI:" +  mInfo.AILevel;
    }

    /// <summary>
    /// 切换保龄球瓶外部碰撞形状
    /// </summary>
    void SwitchCollider()
    {
        GameObject[] mBottles = GameObject.FindGameObjectsWithTag(Tag.Bottle);
        // The first pin's capsule state decides the direction for every pin, so all pins end up
        // alike even if they differed. At least one object tagged Bottle must exist.
        bool isCap = mBottles[0].GetComponent<CapsuleCollider>().enabled;
        for (int i = 0, max = mBottles.Length; i < max; i++)
        {
            mBottles[i].GetComponent<CapsuleCollider>().enabled = !isCap;
            mBottles[i].GetComponent<MeshCollider>().enabled = isCap;
        }
        // The label names the collider now enabled: mesh after a capsule setup, capsule otherwise.
        UITran.Find("DebugPanel/Collider/Text").GetComponent<UILabel>().text = isCap ? "网格" : "胶囊";
    }
}
