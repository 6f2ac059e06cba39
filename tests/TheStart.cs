using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TapHero.Tests
{
    /// <summary>
    /// Runs the start (example/) as the README does, in a folder of its own for PlayerPrefs and the PlayFab stand-in's
    /// files, feeds it commands and gives back what it printed.
    /// </summary>
    public sealed class TheStart : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "taphero-test-" + Guid.NewGuid().ToString("N"));
        public string Errors { get; private set; } = "";

        public TheStart()
        {
            Directory.CreateDirectory(Folder);
        }

        public string PlayfabFile { get { return Path.Combine(Folder, "playfab.json"); } }
        public string PrefsFile { get { return Path.Combine(Folder, "prefs.json"); } }

        /// <summary>More settings (environment variables) for the next starts, e.g. TAPHERO_VERSION.</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

        /// <summary>The title data the PlayFab stand-in serves: the game's own unless a test changed it.</summary>
        public string TitleDataFile { get; private set; } = Path.Combine(Root(), "src", "Resources", "TitleData.json");

        /// <summary>Serves a copy of the title data (with its catalog beside it) with one key changed, for the starts that follow.</summary>
        public void SetTitleData(string key, string value)
        {
            string resources = Path.GetDirectoryName(TitleDataFile);
            string folder = Path.Combine(Folder, "titledata");
            Directory.CreateDirectory(folder);
            if (!File.Exists(Path.Combine(folder, "Catalog.json")))
                File.Copy(Path.Combine(resources, "Catalog.json"), Path.Combine(folder, "Catalog.json"));
            JObject titleData = JObject.Parse(File.ReadAllText(TitleDataFile));
            titleData[key] = value;
            TitleDataFile = Path.Combine(folder, "TitleData.json");
            File.WriteAllText(TitleDataFile, titleData.ToString());
        }

        /// <summary>Serves a copy of the title data with one game variable (GameVars) changed, for the starts that follow.</summary>
        public void SetGameVar(string name, double value)
        {
            JObject gameVars = JObject.Parse((string)JObject.Parse(File.ReadAllText(TitleDataFile))["GameVars"]);
            gameVars[name] = value;
            SetTitleData("GameVars", gameVars.ToString(Formatting.None));
        }

        /// <summary>The player accepted the agreement at an earlier start: no agreement modal (a new player's) over the tap area.</summary>
        public void AcceptAgreement()
        {
            File.WriteAllText(PrefsFile, "{\"Strings\":{\"PolicyPrivacy\":\"true\"}}");
        }

        /// <summary>The start's answers to the commands (ok... / error...), in order, without the game's log lines.</summary>
        public static string[] Answers(string output)
        {
            return output.Split('\n').Select(l => l.TrimEnd('\r'))
                .Where(l => l.StartsWith("ok", StringComparison.Ordinal) || l.StartsWith("error", StringComparison.Ordinal))
                .ToArray();
        }

        /// <summary>One start of the game: boots, runs the commands, quits.</summary>
        public string Run(params string[] commands)
        {
            string dll = typeof(Example.TapHeroStart).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = Folder,
            };
            info.Environment["TAPHERO_PREFS"] = PrefsFile;
            info.Environment["TAPHERO_PLAYFAB"] = PlayfabFile;
            info.Environment["TAPHERO_TITLEDATA"] = TitleDataFile;
            foreach (KeyValuePair<string, string> setting in Settings)
                info.Environment[setting.Key] = setting.Value;

            using (Process p = Process.Start(info))
            {
                StringBuilder err = new StringBuilder();
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (err) err.AppendLine(e.Data); };
                p.BeginErrorReadLine();
                foreach (string c in commands)
                    p.StandardInput.WriteLine(c);
                p.StandardInput.WriteLine("quit");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                lock (err) Errors = err.ToString();
                return output;
            }
        }

        private static string Root()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "TapHero.csproj")))
                    return d.FullName;
            throw new InvalidOperationException("TapHero.csproj not found above " + AppContext.BaseDirectory);
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
