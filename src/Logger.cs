/*
 * Prefixes each message with "[INFO] " and sends it to Debug.Log.
 */
using UnityEngine;

//日志
public class Logger {
	public static void INFO(string msg){
		Debug.Log("[INFO] " + msg);
	}
}
