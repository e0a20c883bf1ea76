//物体标签
public class Tag {
	/// <summary>
	/// Shared tag strings; each must exactly match a tag name, case included.
	/// </summary>
	public const string Ball = "Ball";
	public const string Bottle = "Bottle";
	public const string Floor = "Floor";
}
