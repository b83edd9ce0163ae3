// The start: does Unity's part for the game (scenes, frames, input, physics contacts) and reads typed commands.
//   dotnet run --project example -- [--data DIR] [--platform Android|IPhonePlayer|WindowsWebPlayer] [--scene NAME]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string scene = "Comics"; // the build's first scene: no code loads it
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            if (value == null || !(args[i] == "--data" || args[i] == "--platform" || args[i] == "--scene"))
            {
                Console.Error.WriteLine("usage: Example [--data DIR] [--platform Android|IPhonePlayer|WindowsWebPlayer] [--scene NAME]");
                return 2;
            }
            if (args[i] == "--data") Host.DataPath = Path.GetFullPath(value);
            else if (args[i] == "--platform") Host.Platform = Enum.Parse<RuntimePlatform>(value, true);
            else scene = value;
        }
        CultureInfo culture = CultureInfo.CurrentUICulture;
        if (culture.Name != "") Host.SystemLanguage = (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
        Host.Log = Console.WriteLine;
        // GameOps talks to this machine: the server stand-in's port unless GAMEOPS_URL says otherwise
        if (Environment.GetEnvironmentVariable("GAMEOPS_URL") == null) Environment.SetEnvironmentVariable("GAMEOPS_URL", "http://127.0.0.1:5080/");
        Scenes.Register();

        if (!Commands.Run("load " + scene)) return 0;
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
        return 0;
    }
}
