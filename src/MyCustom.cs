using System;
using UnityEngine;

public class RangeAtt : PropertyAttribute
{
    #region 构造函数
    public int min;
    public int max;

    /// <summary>
    /// Holds an int min and max. Deriving from PropertyAttribute lets it be placed on serialized
    /// fields.
    /// </summary>
    public RangeAtt(int mi, int ma)
    {
        min = mi;
        max = ma;
    }
    #endregion
}

/// <summary>
/// 基于0-255的颜色转换
/// </summary>
public static class ColorTool
{
    /// <summary>
    /// A float, so integer channels divide as floats. For example, 111 / Max gives 0.435 rather
    /// than 0.
    /// </summary>
    const float Max = 255;
    /// <summary>
    /// 根据传入的灰度转换颜色
    /// </summary>
    /// <param name="value">灰度值</param>
    public static Color Convert(float value)
    {
        // A single grey level fills R, G and B, with alpha left at 1. For example, 122 gives 0.478
        // on each channel.
        return new Color(value / Max, value / Max, value / Max);
    }
    /// <summary>
    /// 基于0-255的颜色转换
    /// </summary>
    /// <param name="r">R</param>
    /// <param name="g">G</param>
    /// <param name="b">B</param>
    /// <param name="a">A</param>
    public static Color Convert(int r, int g, int b, int a = 255)
    {
        //进行基于255的颜色转换
        return new Color(r / Max, g / Max, b / Max, a / Max);
    }

    #region 静态颜色
    //黑色恒定的颜色(字体颜色)
    public static Color Black = Convert(0, 0, 0, 255);
    //白色恒定颜色(字体颜色)
    public static Color White = Convert(255, 255, 255, 255);
    //白色透明
    public static Color WhiteTran = Convert(255, 255, 255, 80);
    //红色恒定的颜色
    public static Color Red = Convert(255, 0, 0, 255);
    //绿色恒定的颜色
    public static Color Green = Convert(0, 255, 0, 255);
    //蓝色恒定的颜色
    public static Color Blue = Convert(0, 0, 255, 255);
    //灰色恒定的颜色(墙壁颜色)
    public static Color Gray = Convert(122, 122, 122, 255);
    //橙色恒定的颜色(浆果颜色)
    public static Color Orange = Convert(255, 111, 0, 255);
    #endregion
}
