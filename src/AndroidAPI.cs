// 调用安卓端接口（广告、更多游戏）。
// The Android side (ads, more games) is not rebuilt here: Invoke only logs the request.
public class AndroidAPI {
	public static void Invoke(string method){
		Logger.INFO("AndroidAPI: " + method);
	}
}
