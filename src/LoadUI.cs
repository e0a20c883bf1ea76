/*
 * Loading-screen script that requests home ads, loads the Menu scene in the background and lights
 * five progress markers over 100 frames before letting the scene activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadUI : MonoBehaviour {

    private Transform LoadingTran;

    void Start() {
        LoadingTran=transform.Find("Main/Loading");
        AndroidAPI.Invoke("ShowHomeAds");
        StartCoroutine (LoadGame ("Menu"));
    }

    private IEnumerator LoadGame(string SceneName){
        int displayProgress  =0;
        AsyncOperation op=Application.LoadLevelAsync (SceneName);
        op.allowSceneActivation=false;
        const int Progress=100;
        // displayProgress rises by one per frame from 1 to 100, whatever the real load progress.
        // PreLoad gets every tenth value and lights child Progress/20-1, so 20 lights child 0 and
        // 100 lights child 4.
        while(displayProgress<=Progress){
            if (displayProgress < Progress){
                displayProgress++;
            }
            if(displayProgress%10==0){
                PreLoad(displayProgress);
            }
            yield return new WaitForEndOfFrame();
            if (displayProgress >= Progress){
                break;
            }
        }
        op.allowSceneActivation=true;
     
    }

    private void PreLoad(int  Progress){
        if(Progress%20==0){
            LoadingTran.GetChild(Progress/20-1).gameObject.SetActive(true);
        }
    }
}
