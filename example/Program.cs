// Does the host's part, as Unity and a game's editor build script would: loads the assets from
// Resources, chooses the server environment, runs the build steps and reads the release groups.
using System;
using System.Collections;
using LANNOLIX.Build;
using UnityEngine;

// Without a command-line argument the active environment stays as GameVersionInfo resolves it. The
// tests show that order: an override first, then the stored name, then defaultServerEnvName, then
// the serialized one.
GameVersionInfo info = GameVersionInfo.instance;
if (args.Length > 0)
{
	ServerEnv chosen;
	// The lookup is by key, and keys are exact strings. A second asset entry that duplicates a key
	// is renamed on load, so "stage" followed by "stage" leaves the second one under "stage 1".
	if (info.serverEnvMap.TryGetValue(args[0], out chosen))
	{
		// The tests clear the "activeServerEnv" PlayerPrefs key around such calls. The stub keeps
		// PlayerPrefs in a file, so a choice made here can carry over to later runs that pass no
		// argument.
		info.SetActiveEnv(chosen);
	}
	else
	{
		Console.WriteLine("No server environment named \"" + args[0] + "\"; ignored.");
	}
}
Console.WriteLine(info.GetGameVersion());
Console.WriteLine("Bundle identifier: " + info.GetBundleIdentifier());
Console.WriteLine("Server environment: " + info.activeServerEnv.envName + ", API " + info.activeServerEnv.apiPath);
Console.WriteLine("Device identifier: " + info.GetDeviceIdentifier());
// The stub reports no texture format as supported unless one is added, so this prints False here.
Console.WriteLine("ASTC compression supported: " + info.CheckCompressionSupport());

// Added after any steps that the asset already holds. Each runner below calls its hook on every
// step in list order, so this one prints its Configure, PostBuild and OnBuildExit lines in that
// order.
info.buildSteps.Add(ScriptableObject.CreateInstance<PrintingBuildStep>());
// Print lists these pairs in the Hashtable's own enumeration order, which need not be the order
// written here.
Hashtable buildParams = new Hashtable { { "target", "StandaloneLinux64" }, { "development", info.DevelopmentBuild } };
info.ConfigureBuildSteps(buildParams);
info.PostBuildBuildSteps(buildParams);
info.OnBuildExitBuildSteps(buildParams);

AssetBundleSettings settings = AssetBundleSettings.instance;
settings.releaseGroupsJson = Resources.Load<TextAsset>("ReleaseGroups");
foreach (AssetBundleSettings.ReleaseGroupInfo group in settings.releaseGroups)
{
	// ToS3String drops the seconds: 2021-03-05 09:07:30 gives "20210305_0907".
	Console.WriteLine("Release group " + group.releaseDate.dateTime.ToString("yyyy-MM-dd HH:mm:ss") + " (" + group.releaseDate.ToS3String() + "): " + string.Join(", ", group.addedAssets));
}

/// <summary>
/// A build step as a game supplies one: prints what each hook receives.
/// </summary>
class PrintingBuildStep : BuildConfigurationStepScriptableObject
{
	public override string GetCommandLineParams()
	{
		// An empty string adds nothing to the build's command line.
		return "";
	}

	public override void Configure(Hashtable buildParams, GameVersionInfo gameVersionInfo)
	{
		Print("Configure", buildParams, gameVersionInfo);
	}

	public override void PostBuild(Hashtable buildParams, GameVersionInfo gameVersionInfo)
	{
		Print("PostBuild", buildParams, gameVersionInfo);
	}

	public override void OnBuildExit(Hashtable buildParams, GameVersionInfo gameVersionInfo)
	{
		Print("OnBuildExit", buildParams, gameVersionInfo);
	}

	/// <summary>
	/// The identifier comes from the GameVersionInfo that the runner passes in. A line reads, for
	/// example, "  Configure for org.studio.game: target=StandaloneLinux64 development=False".
	/// </summary>
	static void Print(string hook, Hashtable buildParams, GameVersionInfo gameVersionInfo)
	{
		Console.Write("  " + hook + " for " + gameVersionInfo.GetBundleIdentifier() + ":");
		foreach (DictionaryEntry entry in buildParams)
		{
			Console.Write(" " + entry.Key + "=" + entry.Value);
		}
		Console.WriteLine();
	}
}
