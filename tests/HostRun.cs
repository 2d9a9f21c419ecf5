/*
 * Each Play call starts "dotnet Lorlara.Host.dll" as a new process with LORLARA_DATA set to this
 * instance's temporary folder, so successive calls act as restarts of the game on one save. The
 * commands go to standard input followed by "quit", and the whole standard output comes back.
 * Dispose removes the folder.
 */
using System.Diagnostics;

namespace Lorlara.Tests
{
    /// <summary>
    /// Starts the built console host as a child process on its own save folder, types the commands
    /// and hands back what it printed, as a player would see it.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public string DataFolder { get; } = Directory.CreateTempSubdirectory("lorlara-").FullName;

        static string HostDll => Path.Combine(AppContext.BaseDirectory, "Lorlara.Host.dll");

        public string Play(params string[] commands) => PlayWith(new string[0], commands);

        public string PlayWith(string[] arguments, params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            info.ArgumentList.Add(HostDll);
            foreach (string argument in arguments) { info.ArgumentList.Add(argument); }
            info.Environment["LORLARA_DATA"] = DataFolder;
            using var process = Process.Start(info);
            // Both streams are read in the background before any command is written, so the host
            // cannot block on a full output pipe.
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            foreach (string command in commands) { process.StandardInput.WriteLine(command); }
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            // Waits up to 120 seconds, then kills the whole process tree and reports the output
            // gathered so far.
            if (!process.WaitForExit(120000)) { process.Kill(true); throw new TimeoutException("the host did not end:\n" + output.Result); }
            return output.Result;
        }

        public string Log => File.Exists(Path.Combine(DataFolder, "log.txt")) ? File.ReadAllText(Path.Combine(DataFolder, "log.txt")) : "";

        public void Dispose()
        {
            // An IOException is swallowed, so a file still in use does not fail the test.
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
