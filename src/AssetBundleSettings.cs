using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System.Globalization;

namespace LANNOLIX.Build
{
    public enum AssetBundleLogLevel {
        None,
        Verbose,
        Warning,
        Error,
    };

    public class AssetBundleSettings : ScriptableObject
    {
        protected static AssetBundleSettings _instance;
        public TextAsset releaseGroupsJson;
        List<ReleaseGroupInfo> _rgi;

        public string buildUser;

        public static AssetBundleSettings instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<AssetBundleSettings>("AssetBundleSettings");
                    if (_instance == null)
                    {
                        // When no asset named "AssetBundleSettings" is in Resources, a bare
                        // in-memory instance with field defaults is used, so callers always get a
                        // non-null object.
                        _instance = CreateInstance<AssetBundleSettings>();
                    }
                }
                return _instance;
            }
        }

        [Serializable]
        class ReleaseGroupForSerialization
        {
            public string releaseDateUTC;
            public List<string> assetBundles;
        }

        [Serializable]
        class ReleaseGroupsSerializationWrapper
        {
            public List<ReleaseGroupForSerialization> releases;
        }

        public List<ReleaseGroupInfo> releaseGroups
        {
            get
            {
                // Parsed once and cached; later edits to releaseGroupsJson are not picked up until
                // _rgi is cleared.
                if (_rgi == null)
                {
                    // The JSON must have a top-level "releases" array, since JsonUtility cannot
                    // parse a bare array into a list.
                    ReleaseGroupsSerializationWrapper wrap = JsonUtility.FromJson<ReleaseGroupsSerializationWrapper>(releaseGroupsJson.text);
                    // Each releaseDateUTC must match "MM/dd/yyyy HH:mm:ss" exactly, e.g.
                    // "03/15/2021 14:05:00"; any other shape makes ParseExact throw and nothing is
                    // cached.
                    _rgi = wrap.releases.Select(e => new ReleaseGroupInfo
                    {
                        addedAssets = e.assetBundles,
                        releaseDate = DateTime.ParseExact(e.releaseDateUTC, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture)
                    } ).ToList();
                }
                return _rgi;
            }
        }

        public enum LoadMethod
        {
            AssetBundlesOnly,           ///> Assets can only be loaded from AssetBundles
            AssetBundlesThenResources,  ///> Assets will first attempt to load from the AssetBundle. If it's not found then it will check the Resources folder. (default)
            ResourcesOnly,              ///> Assets can only be loaded from the Resources folder
            ResourcesThenAssetBundles,  ///> Assets will first attempt to load from the Resources folder. If it's not found then it will check the AssetBundles.
        }

        /// <summary>
        /// AssetBundlesThenResources is the default order for new assets.
        /// </summary>
        public LoadMethod loadMethod = LoadMethod.AssetBundlesThenResources;

        public string webAssetBundleURL = "";

        [Serializable]
        public class localBundleInfo
        {
            public string bundleID = "";
        }

        [Serializable]
        public class ReleaseGroupInfo
        {
            /// <summary>
            /// Stored as UDateTime so Unity can serialize the date; the parsed DateTime converts
            /// implicitly.
            /// </summary>
            public UDateTime releaseDate;
            public List<string> addedAssets = new List<string>();
        }

        public List<localBundleInfo> localBundles = new List<localBundleInfo>();

        public AssetBundleLogLevel logLevel = AssetBundleLogLevel.Error;
    }
}
