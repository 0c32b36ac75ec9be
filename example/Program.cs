/*
 * Launches the first scene against a data directory (the first argument, or a folder under the
 * temp path), runs frames until the anatomy has loaded, and then prints counts and checks read
 * from the loaded scene. The directory is deleted first, so each run starts with no saved data.
 * Exit code 1 means the load never completed; 0 means the report was printed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the app in the engine stand-in: loads the first scene, runs frames until the anatomy has
/// loaded, and prints what the start produced.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Without an argument this is always the same temp folder, so deleting it below matters on
        // repeated runs.
        string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "anatomy-example");
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
        StartScene.Launch(data);
        Text version = GameObject.Find("Loading").GetComponent<LoadingManager>().GetComponentInChildren<Text>();

        // Frames run until SystemLoader exists and reports completion; a false result ends the run
        // with 1 before anything is read.
        if (!EngineHost.RunUntil(() => SystemLoader.instance != null && SystemLoader.instance.isLoadComplete))
        {
            Console.WriteLine("The anatomy did not load.");
            return 1;
        }
        EngineHost.Step(2);

        SystemLoader loader = SystemLoader.instance;
        Renderer[] parts = loader.anatomyContainer.GetComponentsInChildren<Renderer>();
        // A part counts when its material's picking colour, turned into a 0-255 key by PickingKey,
        // is a key of the loader's colorManager.
        int picking = parts.Count(r => loader.colorManager.ContainsKey(PickingKey(r)));
        Console.WriteLine("Version: " + version.text);
        Console.WriteLine("Active structures: " + loader.activeStructures.Count);
        Console.WriteLine("Parts with picking colours: " + picking + " of " + parts.Length);
        Console.WriteLine("Latin terms read: " + loader.latinHash.Count);
        foreach (string part in new[] { "Uterus#organ~000301", "Prostate#organ~000302", "Skull#bone~000101" })
        {
            Console.WriteLine("Layer of " + part + ": " + GameObject.Find(part).layer);
        }
        foreach (string part in new[] { "Femur left#bone~000102", "^Carpals#bone~000111" })
        {
            string group = string.Empty;
            // The callback runs once per matching group and appends " [name]"; with no match the
            // line ends right after the colon.
            loader.RunOnMatchingExceptions(GameObject.Find(part), g => group += " [" + g.name + "]");
            Console.WriteLine("Exception group of " + part + ":" + group);
        }
        loader.RunOnDuplicates((id, obj) => Console.WriteLine("Duplicate of " + id + ": " + obj.name));
        Console.WriteLine("Onboarding opened: " + (GameObject.Find("Onboarding") != null));
        Console.WriteLine("Register dialog showing: " + DialogManager.instance.isShowing);
        return 0;
    }

    /// <summary>
    /// The ColorManager key of a part: its picking colour's channels on the 0-255 scale.
    /// </summary>
    static Vector3 PickingKey(Renderer r)
    {
        Color c = r.material.GetColor("_SecretColor");
        // Rounding absorbs float error in the stored channels: a channel of 0.2 gives 51.0 or a
        // hair below it, and rounds to 51.
        return new Vector3(Mathf.Round(c.r * 255), Mathf.Round(c.g * 255), Mathf.Round(c.b * 255));
    }
}
