/*
 * Logs either system facts (OS version, processor count, runtime version) or memory use (managed
 * heap and process working set, in whole KB) through Logger.INFO, depending on the mode passed.
 */
using System;
using System.Diagnostics;

//性能分析，结果以日志输出
public static class Analyzer {
	public enum Mode { SystemInfo, Memory }

	public static void SetMode(Mode mode){
		if(mode == Mode.SystemInfo){
			Logger.INFO("OS: " + Environment.OSVersion);
			Logger.INFO("Processors: " + Environment.ProcessorCount);
			Logger.INFO(".NET: " + Environment.Version);
		}else{
			Logger.INFO("GC Memory: " + GC.GetTotalMemory(false) / 1024 + " KB");
			Logger.INFO("Working Set: " + Process.GetCurrentProcess().WorkingSet64 / 1024 + " KB");
		}
	}
}
