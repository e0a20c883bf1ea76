/*
 * Runs the built host as a child process: Save makes a fresh temporary save directory, optionally
 * seeded with UserInfo.xml, and Run passes it to Host.dll, sends every command on standard input
 * and returns the printed text.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Starts the host as the README does, types the commands and returns what it printed.</summary>
static class HostRun
{
    /// <summary>A saved player who has finished the tutorial (Help 4), so a game starts at once.</summary>
    public const string Trained = "<UserInfo><Scene>0</Scene><Level>0</Level><SceneCount>1</SceneCount><Gold>50</Gold>" +
        "<BallIDs><unsignedByte>1</unsignedByte><unsignedByte>2</unsignedByte></BallIDs><AILevel>Normal</AILevel>" +
        "<Help>4</Help><BGM>true</BGM><Sound>true</Sound></UserInfo>";

    public static string Save(string userInfo = null)
    {
        // The GUID gives each call its own directory, so runs never share saved state.
        string dir = Path.Combine(Path.GetTempPath(), "bowling-run-" + System.Guid.NewGuid());
        Directory.CreateDirectory(dir);
        if (userInfo != null) File.WriteAllText(Path.Combine(dir, "UserInfo.xml"), userInfo);
        return dir;
    }

    public static string Run(string save, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(System.AppContext.BaseDirectory, "Host.dll")}\" \"{save}\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        using Process host = Process.Start(start);
        // All commands go in one write; closing standard input afterwards marks the end of input.
        host.StandardInput.WriteLine(string.Join("\n", commands));
        host.StandardInput.Close();
        // Reading starts before waiting so a full output pipe cannot stall the host.
        var read = host.StandardOutput.ReadToEndAsync();
        bool exited = host.WaitForExit(120000);
        // Kill(true) also ends the host's child processes before the failing assertion.
        if (!exited) host.Kill(true);
        Assert.True(exited);
        string output = read.Result;
        Assert.DoesNotContain("EXCEPTION", output);
        return output;
    }
}
