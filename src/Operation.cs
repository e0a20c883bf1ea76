/*
 * Records one shot for XML serialization under short element names: serve position and force,
 * gesture and its timing, score, order and a hit bitmask. SetHitSign stores that mask and expands
 * it into a ten-entry bool array, which is excluded from serialization.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Operation {
    public int ID;
    [XmlElement("ge")]
    public Grade Grade; //等级

    [XmlElement("sp")]
    public Vector3 SerPos; //发球位置

    [XmlElement("sw")]
    public Vector3 SerPow; //发球速度与方向

    [XmlElement("mp")]
    public Vector3 MotPow; //手势

    [XmlElement("mt")]
    public float MotTime; //手势时间    

    [XmlElement("se")]
    public byte Score; //获得分数    

    [XmlElement("od")]
    public byte Order; //序号 

    [XmlElement("hs")]
    public int HitSign; //击中目标标记 比如0010011110.  0表示没击中 1表示击中

    [XmlIgnore]
    public bool[] HitArray; //击中目标数组. false表示没有击中.

    const string One = "1";

    public Operation() { }

    public Operation(int id) {
        ID = id;
    }    

    public string GetInfo() {
        // ID is zero-padded to four digits, so 7 prints as 0007.
        return string.Format(" {0:D4}  |    {1}    |    {2}", ID, Grade, Score);
    }

    public string GetFirst() {
        return string.Format("发球位置:{0} 力度:{1} 手势:{2} 间隔:{3:f3}s", SerPos, SerPow, MotPow, MotTime);
    }

    public void SetHitSign(int hitSign) {
        this.HitSign = hitSign;

        string binary = System.Convert.ToString(HitSign, 2);
        int l = binary.Length;

        // HitArray is rebuilt on every call, so earlier results are discarded.
        HitArray = new bool[10];

        // Bit i of the mask maps to HitArray[i] by reading the binary string from its right end,
        // and bits above the tenth are ignored. For 6 (binary 110), entries 1 and 2 are true and
        // the rest false.
        for (int i = 0, len = HitArray.Length; i < len; i++) {
            if (l > i) {
                HitArray[i] = binary.Substring(l - 1 - i, 1) == One;
            } else {
                HitArray[i] = false;
            }
        }



    }
}
