/*
 * Root behaviour of the game scene: it builds the UI controllers on the Main child in Start and
 * refreshes the game, help and debug panels every frame.
 */
using UnityEngine;

public class MainUI : MonoBehaviour {

	private Transform mTran;

    private GameUI GameUI;
    private DebugUI DebugUI;
	private MenuWinUI MenuWinUI;
    private HelpUI HelpUI;
    void Start() {
        mTran = transform.Find("Main");
        GameUI = new GameUI(mTran,this);   
        // Not stored; its GSM.GameOver handler keeps it in use.
        new ReportVersusUI(mTran.Find("Report") , this);
        MenuWinUI=new MenuWinUI(mTran);
        HelpUI=new HelpUI(mTran.Find("Help"));
        DebugUI = new DebugUI(mTran.Find("Debug"));

		PhoneListener.PauseEvent+=delegate {
			MenuWinUI.Pause();
		};
    }

    void  Update (){
        GameUI.ShowUI();
        HelpUI.ShowUI();
        DebugUI.ShowUI();
    }
}
