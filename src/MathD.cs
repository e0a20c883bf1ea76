//数学工具
public class MathD {
	private const float Epsilon = 0.001f;

	/// <summary>
	/// 两个浮点数在误差范围内相等
	/// </summary>
	public static bool isEqual(float a, float b){
		return System.Math.Abs(a - b) < Epsilon;
	}
}
