/*
 * Checks GameVersionInfo, AssetBundleSettings, UDateTime and BuildEnv against the stub engine.
 * Shared singletons come from Resources. JsonUtility.FromJson builds objects so that their
 * deserialization callbacks run, and CreateInstance gives fresh objects whose fields a test may
 * change freely. Several tests change static engine state, such as PlayerPrefs kept in a file,
 * SystemInfo and the shared instance. They put that state back before returning so that later
 * tests and runs start alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LANNOLIX.Build;
using UnityEngine;
using Xunit;

/// <summary>
/// One class, so the tests run one at a time over the engine's static state.
/// </summary>
public class BuildTests
{
	/// <summary>
	/// Holds two entries keyed "stage". On load the second becomes "stage 1", keeping envName
	/// "copy", while "dev" and the first "stage" keep their keys.
	/// </summary>
	const string ServerEnvs = @"{""defaultServerEnvName"": ""stage"", ""serverEnvMap"": {""entries"": [
		{""key"": ""dev"", ""value"": {""envName"": ""dev""}},
		{""key"": ""stage"", ""value"": {""envName"": ""stage""}},
		{""key"": ""stage"", ""value"": {""envName"": ""copy""}}]}}";

	[Fact]
	public void InstanceLoadsTheGameVersionAssetFromResources()
	{
		ServerEnv stage;
		Assert.Equal("1.2", GameVersionInfo.instance.appDisplayVersion);
		Assert.True(GameVersionInfo.instance.serverEnvMap.TryGetValue("stage", out stage));
		Assert.Equal("http://localhost:8081/api", stage.apiPath);
	}

	[Fact]
	public void GameVersionJoinsVersionsBuildDateEnvironmentAndCopyright()
	{
		GameVersionInfo info = GameVersionInfo.instance;
		// Clearing the stored choice fixes the environment part of the string to the default
		// environment.
		PlayerPrefs.DeleteKey("activeServerEnv");
		Assert.Equal("V 1.2.345.20261213L\n(c) 2026 Example Studio", info.GetGameVersion());
		// An empty build date drops the dot along with the date: "1.2.345.20261213L" becomes
		// "1.2.345L".
		info.buildDate = "";
		Assert.Equal("V 1.2.345L\n(c) 2026 Example Studio", info.GetGameVersion());
		// Restored because the instance is shared with the other tests.
		info.buildDate = "20261213";
	}

	[Fact]
	public void BundleIdentifierJoinsCompanyAndProduct()
	{
		GameVersionInfo info = ScriptableObject.CreateInstance<GameVersionInfo>();
		info.companyIdentifier = "org.studio";
		info.bundleProductName = "game";
		Assert.Equal("org.studio.game", info.GetBundleIdentifier());
	}

	[Fact]
	public void ActiveServerEnvIsTheOverrideThenTheStoredNameThenTheDefaultThenTheSerializedOne()
	{
		// Read through the stub's rules, so OnAfterDeserialize runs and renames the duplicate key.
		GameVersionInfo info = JsonUtility.FromJson<GameVersionInfo>(ServerEnvs);
		ServerEnv dev, copy;
		info.serverEnvMap.TryGetValue("dev", out dev);
		Assert.True(info.serverEnvMap.TryGetValue("stage 1", out copy));
		Assert.Equal("copy", copy.envName);
		PlayerPrefs.DeleteKey("activeServerEnv");
		Assert.Equal("stage", info.activeServerEnv.envName);

		info.SetActiveEnv(dev);
		Assert.Same(dev, info.activeServerEnv);
		// The override changes what activeServerEnv shows, while GetBaseServerEnv still gives the
		// chosen dev, which ClearOverrideActiveServer brings back.
		info.OverrideActiveServerEnvValues("over", "O", "api", "content");
		Assert.Equal("over", info.activeServerEnv.envName);
		Assert.Same(dev, info.GetBaseServerEnv());
		info.ClearOverrideActiveServer();
		Assert.Same(dev, info.activeServerEnv);

		// An environment that is not in the map is not found again, so the getter falls back to
		// the default, "stage".
		info.SetActiveEnv(new ServerEnv { envName = "gone" });
		Assert.Equal("stage", info.activeServerEnv.envName);
		// An environment reached under its renamed key is kept.
		info.activeServerEnv = copy;
		Assert.Same(copy, info.activeServerEnv);
		// Null drops the stored choice, leaving the default.
		info.activeServerEnv = null;
		Assert.Equal("stage", info.activeServerEnv.envName);
		// With no stored choice and an unknown default, the getter gives the serialized
		// environment, here dev.
		info.defaultServerEnvName = "gone";
		info.activeServerEnv = null;
		Assert.Same(dev, info.activeServerEnv);
		// PlayerPrefs persist in a file, so the key is cleared for later runs.
		PlayerPrefs.DeleteKey("activeServerEnv");
	}

	[Fact]
	public void DeviceIdentifierIsTheDevicesElseOneKeptGuid()
	{
		GameVersionInfo info = ScriptableObject.CreateInstance<GameVersionInfo>();
		string device = SystemInfo.deviceUniqueIdentifier;
		SystemInfo.deviceUniqueIdentifier = "device-1";
		Assert.Equal("device-1", info.GetDeviceIdentifier());
		// "n/a" is the value the stub uses for a machine without an id. It makes
		// GetDeviceIdentifier create a GUID, and the second call returns that same kept GUID.
		SystemInfo.deviceUniqueIdentifier = "n/a";
		string kept = info.GetDeviceIdentifier();
		Assert.True(Guid.TryParse(kept, out _));
		Assert.Equal(kept, info.GetDeviceIdentifier());
		SystemInfo.deviceUniqueIdentifier = device;
		// Removes the kept GUID so a later run creates a new one.
		PlayerPrefs.DeleteKey("GameVersionInfo:Identifier");
	}

	[Fact]
	public void CompressionSupportIsTheDevicesAnswerKeptAfterTheFirstQuery()
	{
		GameVersionInfo info = ScriptableObject.CreateInstance<GameVersionInfo>();
		SystemInfo.supportedTextureFormats.Add(TextureFormat.ASTC_RGBA_4x4);
		Assert.True(info.CheckCompressionSupport());
		SystemInfo.supportedTextureFormats.Clear();
		// Still true after the formats are cleared: the answer is kept per instance, and only a
		// new instance asks the device again.
		Assert.True(info.CheckCompressionSupport());
		Assert.False(ScriptableObject.CreateInstance<GameVersionInfo>().CheckCompressionSupport());
	}

	[Fact]
	public void ReleaseGroupsTurnTheReleasesJsonIntoDatesAndBundles()
	{
		Assert.NotNull(AssetBundleSettings.instance);
		AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
		settings.releaseGroupsJson = Resources.Load<TextAsset>("ReleaseGroups");
		List<AssetBundleSettings.ReleaseGroupInfo> groups = settings.releaseGroups;
		Assert.Equal(2, groups.Count);
		// DateTime equality compares ticks only, so the kind that the parser gives does not matter
		// here.
		Assert.Equal(new DateTime(2021, 3, 5, 9, 7, 0), groups[0].releaseDate.dateTime);
		Assert.Equal(new[] { "characters", "levels-1" }, groups[0].addedAssets);

		settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
		settings.releaseGroupsJson = new TextAsset(@"{""releases"": [{""releaseDateUTC"": ""2021-03-05 09:07:00"", ""assetBundles"": []}]}");
		// Assigning the text did not throw, so the parsing happens only when releaseGroups is
		// read.
		Assert.Throws<FormatException>(() => settings.releaseGroups);
	}

	[Fact]
	public void UDateTimeCarriesTheDateThroughItsStringAndConverts()
	{
		DateTime date = new DateTime(2021, 3, 5, 9, 7, 30);
		UDateTime udt = date;
		udt.OnBeforeSerialize();
		// Wiping the date shows that OnAfterDeserialize rebuilds it from the string alone.
		udt.dateTime = DateTime.MinValue;
		udt.OnAfterDeserialize();
		DateTime back = udt;
		Assert.Equal(date, back);
		Assert.Equal("20210305_0907", udt.ToS3String());

		CultureInfo culture = CultureInfo.CurrentCulture;
		udt = new DateTime(2021, 3, 5, 9, 7, 30, 250, DateTimeKind.Utc);
		// Writing under a day-first culture and reading under a month-first one would turn 5 March
		// into 3 May if the string depended on culture. The assertions also show that the 250 ms
		// and the Utc kind survive.
		CultureInfo.CurrentCulture = new CultureInfo("en-GB");
		udt.OnBeforeSerialize();
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		udt.OnAfterDeserialize();
		CultureInfo.CurrentCulture = culture;
		Assert.Equal(new DateTime(2021, 3, 5, 9, 7, 30, 250), udt.dateTime);
		// Checked apart from the assertion above because DateTime equality ignores Kind.
		Assert.Equal(DateTimeKind.Utc, udt.dateTime.Kind);
	}

	[Fact]
	public void MakeReturnsANewBuildEnv()
	{
		Assert.NotSame(BuildEnv.Make(), BuildEnv.Make());
	}

	class RecordingStep : BuildConfigurationStepScriptableObject
	{
		/// <summary>
		/// Static so the test can read what every step recorded.
		/// </summary>
		public static readonly List<string> calls = new List<string>();
		public string stepName;

		public override string GetCommandLineParams()
		{
			return "";
		}

		public override void Configure(Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
			Record("Configure", buildParams, gameVersionInfo);
		}

		public override void PostBuild(Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
			Record("PostBuild", buildParams, gameVersionInfo);
		}

		public override void OnBuildExit(Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
			Record("OnBuildExit", buildParams, gameVersionInfo);
		}

		void Record(string hook, Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
			// For example, "Configure first linux game".
			calls.Add(hook + " " + stepName + " " + buildParams["target"] + " " + gameVersionInfo.bundleProductName);
		}
	}

	[Fact]
	public void BuildStepRunnersCallEachStepInListOrder()
	{
		// An empty serialized step list, so only the two steps added below run.
		GameVersionInfo info = JsonUtility.FromJson<GameVersionInfo>(@"{""bundleProductName"": ""game"", ""_buildSteps"": {""list"": []}}");
		foreach (string stepName in new[] { "first", "second" })
		{
			RecordingStep step = ScriptableObject.CreateInstance<RecordingStep>();
			step.stepName = stepName;
			info.buildSteps.Add(step);
		}
		Hashtable buildParams = new Hashtable { { "target", "linux" } };
		info.ConfigureBuildSteps(buildParams);
		info.PostBuildBuildSteps(buildParams);
		info.OnBuildExitBuildSteps(buildParams);
		// Each runner finishes every step before the next runner starts, and it takes the steps in
		// the order they were added.
		Assert.Equal(new[] {
			"Configure first linux game", "Configure second linux game",
			"PostBuild first linux game", "PostBuild second linux game",
			"OnBuildExit first linux game", "OnBuildExit second linux game" }, RecordingStep.calls);
	}
}
