/*
 * Plays all game sound through three AudioSources on one object: one for one-shot effects, one
 * looping effect and looping music. Init creates that object on the first call of any method and
 * keeps it across scene loads. Data.UsersInfo must be loaded first, since playing and switching
 * read its Sound and BGM flags.
 */
using UnityEngine;

//音频管理，音源挂在一个跨场景的物体上
public static class AudioManager {
	private static GameObject Root;
	private static AudioSource Effect;				//音效
	private static AudioSource Loop;				//循环音效
	private static AudioSource BGM;					//背景音乐

	//第一次使用时创建音源
	private static void Init(){
		if(Root != null) return;
		Root = new GameObject("AudioManager");
		// The null check above means the object and its sources are made once, and
		// DontDestroyOnLoad keeps them through scene changes.
		Object.DontDestroyOnLoad(Root);
		Effect = Root.AddComponent<AudioSource>();
		Loop = Root.AddComponent<AudioSource>();
		Loop.loop = true;
		BGM = Root.AddComponent<AudioSource>();
		BGM.loop = true;
	}

	/// <summary>
	/// 播放一次音效
	/// </summary>
	public static void Play(AudioClip clip, float volume = 1){
		if(clip == null) return;
		Init();
		if(Data.UsersInfo.Sound) Effect.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// 循环播放音效
	/// </summary>
	public static void Keep(AudioClip clip){
		if(clip == null) return;
		Init();
		// The clip is stored even when sound is off, so Stop can still match it.
		Loop.clip = clip;
		if(Data.UsersInfo.Sound) Loop.Play();
	}

	/// <summary>
	/// 停止循环音效（只停止正在播放的这个音效）
	/// </summary>
	public static void Stop(AudioClip clip){
		if(clip == null) return;
		Init();
		if(Loop.clip == clip) Loop.Stop();
	}

	/// <summary>
	/// 暂停所有声音
	/// </summary>
	public static void PauseAll(){
		Init();
		Effect.Pause();
		Loop.Pause();
		BGM.Pause();
	}

	/// <summary>
	/// 按音效开关恢复或停止声音
	/// </summary>
	public static void SwitchSound(){
		Init();
		// Music always resumes here; its mute is set only by SwitchBGM.
		BGM.UnPause();
		if(Data.UsersInfo.Sound){
			Effect.UnPause();
			Loop.UnPause();
		}else{
			Effect.Stop();
			Loop.Stop();
		}
	}

	/// <summary>
	/// 按音乐开关静音背景音乐
	/// </summary>
	public static void SwitchBGM(){
		Init();
		BGM.mute = !Data.UsersInfo.BGM;
	}
}
