// The start: sets the server's address, keeps PlayerPrefs in a file between runs as a device would, loads the
// Splash scene and reads commands, one a line (see Commands). Run: dotnet run --project player -- SERVER_URL
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        GlobalValues.ServerUrl = args[0];
        PlayerPrefs.Load(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Host.Settle();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Commands.Run(line);
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
    }
}
