using System;
using System.Collections;
using System.Linq;
using LANNOLIX.Collections.Reorderable;
using UnityEngine;

namespace LANNOLIX.Build
{
	[Serializable]
	public class ServerEnv
	{
		public string envName = "";
		public string abbreviation = "";
		public string apiPath = "";
		public string contentPath = "";
	}

	[CreateAssetMenu( menuName = "SES/Build Tools/GameVersion", fileName = "GameVersion", order = 0 )]
	public class GameVersionInfo : ScriptableObject
	{
		protected static GameVersionInfo _instance;

		public bool DevelopmentBuild;

		protected bool checkASTC;
		protected bool supportsASTC;

	    const string DEFAULT_COPYRIGHT_TEXT = "©2021 Sydera.TM, ® Cyletec";

        [Header("Build Settings")]
        [Tooltip("starting from {ProjectPath}/Assets")]
		public string toolsPath = "/../tools";

		public string appDisplayName = "";

		[SerializeField]
		public string _companyIdentifier = "com.daldedor";
		public string bundleProductName = "product";

        [Obsolete( "This has been moved to BuildEnv.iosBuildProvisionName.  This param exists only to support backwards compat." )]
		public string iosBuildProvisionName = "wildcard_swallow";
		public string appAssetBundleVersion = "0";
		public string appDisplayVersion = "0";
		public string appBuildInfo = "";
		public string appChangeVersion = "";
        [Tooltip("Application Updater/Patcher version. This is used to identify and organize the baked in Updater/Patcher application.")]
        public string appPatcherVersion = "0";
		public string buildDate = "";
		public string appWaterMarkText = "";
		public string buildUserName = "";

        [Header("Build Environment")]

        public BuildEnv buildEnv;

        [SerializeField]
        [TextArea]
        string copyrightText = DEFAULT_COPYRIGHT_TEXT;

        [Header("Server Environment")]

		public string defaultServerEnvName = "";

		[Serializable]
		public class ServerEnvEndpointMap : ReorderableDictionary<string, ServerEnv, ServerEnvEndpointMap.Kvp>
		{
			[Serializable]
			public class Kvp : BKvp
			{
			};

			public override string GetUniqueKey(string duplicateKey)
			{
				return GetUniqueKeyString(duplicateKey);
			}
		};

		[SerializeField]
		[Reorderable(paginate = true, pageSize = 0, elementName = "Server Environments", add = true, remove = true, draggable = true, order = 0, sortable = true)]
		public ServerEnvEndpointMap serverEnvMap = new ServerEnvEndpointMap();
        //Access at run-time
        ServerEnv _overrideServerEnv;

        [SerializeField]
        ServerEnv _liveServerEnv;

        [HideInInspector]
        [SerializeField]
        ServerEnv _activeServerEnv;

        public static GameVersionInfo instance
	    {
	        get
	        {
	            if (_instance == null) {
	                _instance = Resources.Load<GameVersionInfo>("GameVersion");
	                if (_instance == null) {
	                    // Only logs; the getter still returns null, so callers must check.
	                    Debug.LogError("Unable to find GameVersionInfo in the resources folder");
                    }
	            }
	            return _instance;
	        }
	    }

		public string companyIdentifier
		{
			get
			{
				return _companyIdentifier;
			}
			set
			{
				// Every assignment is logged with the new value.
				Debug.Log("New Value For Company Identifier : "+value);
				_companyIdentifier = value;
			}
		}

        public void OverrideActiveServerEnvValues(string envName, string abbreviation, string apiPath, string contentPath)
		{
			// An override takes precedence over the stored and default environments until
			// ClearOverrideActiveServer is called.
			_overrideServerEnv = new ServerEnv();
			_overrideServerEnv.envName = envName;
			_overrideServerEnv.abbreviation = abbreviation;
			_overrideServerEnv.apiPath = apiPath;
			_overrideServerEnv.contentPath = contentPath;
		}

		public void ClearOverrideActiveServer()
		{
			_overrideServerEnv = null;
		}

        public void SetActiveEnv(ServerEnv env)
		{
            // Only the name is stored; it is resolved through serverEnvMap on read, so a name not
            // in the map is ignored there.
            PlayerPrefs.SetString("activeServerEnv", env.envName);
		}

		/// <summary>
		/// With the symbol "FALSE" undefined, calls to this overload are removed at compile time
		/// and do nothing.
		/// </summary>
		[System.Diagnostics.Conditional("FALSE")]
        public void SetActiveEnv(string envName)
		{
			ServerEnv env = null;
			if (serverEnvMap.TryGetValue(envName, out env)) {
				SetActiveEnv(env);
			}
		}

		/// <summary>
		/// Same lookup as activeServerEnv but ignoring any override: stored preference, then
		/// default name when no serialized env is set, then the serialized env.
		/// </summary>
		public ServerEnv GetBaseServerEnv()
		{
			if (PlayerPrefs.HasKey("activeServerEnv"))
			{
				var str = PlayerPrefs.GetString("activeServerEnv");
				ServerEnv env = null;
				if (serverEnvMap.TryGetValue(str, out env)) {
					return env;
				}
			}

			// The default name is consulted only when the serialized env is missing or unnamed; a
			// missing default falls through to return _activeServerEnv, which may be null.
			if (_activeServerEnv == null || String.IsNullOrEmpty(_activeServerEnv.envName)){
				ServerEnv env = null;
				if (serverEnvMap.TryGetValue(defaultServerEnvName, out env)) {
					return env;
				}
			}
			return _activeServerEnv;
		}

	    public ServerEnv activeServerEnv
	    {
	        get
            {
				// Lookup order: runtime override, name remembered in PlayerPrefs, default name,
				// serialized value.
				if(_overrideServerEnv != null)
				{
					return _overrideServerEnv;
				}

                if (PlayerPrefs.HasKey("activeServerEnv"))
                {
                    var str = PlayerPrefs.GetString("activeServerEnv");
					ServerEnv env = null;
					if (serverEnvMap.TryGetValue(str, out env)) {
						return env;
					}
                }

				if (_activeServerEnv == null || String.IsNullOrEmpty(_activeServerEnv.envName)){

					ServerEnv env = null;
					if (serverEnvMap.TryGetValue(defaultServerEnvName, out env)) {
						return env;
					}
				}
	            return _activeServerEnv;
	        }

	        set
	        {
	            // Null resets to the default environment, or the first map entry if the default
	            // name is absent; First throws when the map is empty.
	            if (value == null)
	            {
					ServerEnv env = null;
					if (serverEnvMap.TryGetValue(defaultServerEnvName, out env)) {
						_activeServerEnv = env;
					}
					else
					{
						_activeServerEnv = serverEnvMap.First().Value;
					}
	            }
	            else
	            {
	                _activeServerEnv = value;
	            }
	        }
	    }

        //Support for Build Configuration Steps
        //Caller of these configuration steps should call this in their Editor script.

        [Header("Additional Build Steps")]
        [SerializeField]
        [Reorderable(sortable = false, elementName = "Build Step")]
        BuildStepsList _buildSteps;
        [Serializable]
        public class BuildStepsList : ReorderableList<BuildConfigurationStepScriptableObject> { }

        /// <summary>
        /// The serialized list in the editor; at runtime a fresh empty list, so the three step
        /// runners below call no step there.
        /// </summary>
        public BuildStepsList buildSteps {
            get {
#if UNITY_EDITOR
                return _buildSteps;
#else
                Debug.Log("Build Configuration Steps Not Available to get at Runtime.");
                return new BuildStepsList();
#endif
            }
        }

        public void ConfigureBuildSteps (Hashtable buildParams)
        {
            if( buildSteps != null && buildSteps.Count > 0) {
                foreach (var step in buildSteps)
                {
                    Debug.Log("Build Step Configure: " + step);

                    step.Configure(buildParams, this);
                }
            }
        }

        public void PostBuildBuildSteps (Hashtable buildParams)
		{
            if (buildSteps != null && buildSteps.Count > 0) {
                foreach (var step in buildSteps)
                {
                    Debug.Log("Build Step PostBuild: " + step);

                    step.PostBuild(buildParams, this);
                }
            }
        }

        public void OnBuildExitBuildSteps (Hashtable buildParams)
		{
            if (buildSteps != null && buildSteps.Count > 0) {
                foreach (var step in buildSteps)
                {
                    Debug.Log("Build Step OnBuildExit: " + step);

                    step.OnBuildExit(buildParams, this);
                }
            }
        }

		public virtual string GetBundleIdentifier()
		{
			// E.g. "com.daldedor" and "product" give "com.daldedor.product".
			return companyIdentifier +"."+bundleProductName;
		}

        public virtual string GetDeviceIdentifier ()
        {
            // When the platform reports "n/a", a GUID is made once and kept in PlayerPrefs so the
            // value stays the same across launches.
            if ("n/a" == SystemInfo.deviceUniqueIdentifier)
            {
                if (!PlayerPrefs.HasKey("GameVersionInfo:Identifier"))
                {
                    PlayerPrefs.SetString("GameVersionInfo:Identifier", Guid.NewGuid().ToString());
                }
                return PlayerPrefs.GetString("GameVersionInfo:Identifier");
            }
			return SystemInfo.deviceUniqueIdentifier;
        }


		public virtual string GetGameVersion()
		{
			// Reads through instance, not this, so an override on another asset uses the Resources
			// copy's values.
			string result = "V " + instance.appDisplayVersion + "." + instance.appChangeVersion;
			if(!string.IsNullOrEmpty(instance.buildDate)){
				result += "." + instance.buildDate;
			}

			// The abbreviation is appended with no separator; activeServerEnv may be null here,
			// which would throw.
			result += instance.activeServerEnv.abbreviation;

			result = result + "\n" + copyrightText;
			return result;
		}

		public virtual bool CheckCompressionSupport()
		{
			// The answer is cached after the first query; checkASTC is not serialized, so it
			// resets on reload.
			if (!checkASTC)
			{
#pragma warning disable 0618

				// ASTC_RGBA_4x4 is obsolete in newer Unity; warning 0618 is disabled around this block.
				supportsASTC = SystemInfo.SupportsTextureFormat(TextureFormat.ASTC_RGBA_4x4);
				checkASTC = true;

#pragma warning restore 0618

			}
			return supportsASTC;
		}

        [Header("Build Tool Options")]
        [Tooltip("If checked, when an SES->Build command is run from the editor, then the build tool will " +
            "attempt to restore Unity's settings to their pre-build configuration." )]
       public bool restoreEditorSettingsAfterBuild = false;
	}
}
