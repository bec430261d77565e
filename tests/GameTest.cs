// What every test starts from: empty saves in a file of its own, a fixed Random seed and a fresh scene.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected Scene scene;
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Engine.SetPrefsPath(prefsPath);
        PlayerPrefs.DeleteAll();
        StandInStore.Reset();
    }

    /// <summary>
    /// Starts the game as the start does and lets the loading panel run out.
    /// </summary>
    protected Scene Launch(bool tutorialDone = true)
    {
        if (tutorialDone) PlayerPrefs_Settings.SaveTutorialProgress(6);
        // Scene.Load starts the app afresh and reads the saves from the file, so what was set is saved first.
        PlayerPrefs.Save();
        scene = Scene.Load(1);
        Engine.Run(1.5f);
        return scene;
    }

    /// <summary>
    /// Quits the game and starts it again on the same saves.
    /// </summary>
    protected Scene Relaunch()
    {
        Do("quit");
        return Launch(false);
    }

    protected string Do(params string[] commands)
    {
        string output = string.Empty;
        foreach (var command in commands) output += scene.Command(command);
        return output;
    }

    protected string Text(string path)
    {
        return scene.Find(path).GetComponent<Text>().text;
    }

    protected bool Shown(string path)
    {
        return scene.Find(path).activeInHierarchy;
    }

    public void Dispose()
    {
        Assert.Equal(0, Engine.ErrorCount);
        File.Delete(prefsPath);
    }
}
