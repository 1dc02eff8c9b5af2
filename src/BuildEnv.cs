/*
 * Asset that records which game environment a build targets, along with enums naming the build
 * mode and each platform's output kind; Make returns a new in-memory instance that is not saved as
 * an asset.
 */
using UnityEngine;

namespace LANNOLIX.Build
{
	[CreateAssetMenu(menuName = "SES/Build Tools/BuildEnv(Base)", fileName = "BuildEnv", order = 2)]
	public class BuildEnv : ScriptableObject
	{
	    public static BuildEnv Make ()
	    {
	        return CreateInstance<BuildEnv>();
	    }

        public enum EditorBuildOptions
		{
			DryRun,
			LiveBuild,
		}

		public enum GameEnv
		{
			DEV,
			STAGE,
			PROD,
			LIVE,
		}

        public GameEnv gameEnv;

		public enum AndroidBuildOutput
		{
			AndroidStudioProject,
			APK,
		}

		public enum IOSBuildOutput
		{
			XcodeProject,
		}

		public enum MacOSXOutput
		{
			/// <summary>
			/// Unity stores enum fields by number, so these explicit values keep saved choices
			/// stable.
			/// </summary>
			APP = 0,
			XcodeProject = 1,
		}

		public enum CyletecSwitchBuildOutput
		{
			ZIP = 0,
			NSP = 1,
		}

		public enum WindowsBuildOutput
		{
			EXE = 0,
		}

	}
}
