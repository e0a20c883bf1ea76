/*
 * Holds a ball type's byte ID together with its name and display text.
 */
using UnityEngine;

public class Ball {
    public byte ID;
    public string Name;
    public string Display;

    public Ball(byte id, string name, string dis) {
        ID = id;
        Name = name;
        Display = dis;
    }
}
