/*
 * Abstract asset base for extra build steps: GameVersionInfo's runners call Configure, PostBuild
 * and OnBuildExit on each listed step, passing the build parameters and itself; all three hooks
 * default to doing nothing.
 */
using System.Collections;
using UnityEngine;

namespace LANNOLIX.Build
{
	public abstract class BuildConfigurationStepScriptableObject : ScriptableObject
	{
		public abstract string GetCommandLineParams ();
		public virtual void Configure (Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
		}

		public virtual void PostBuild (Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
		}

		public virtual void OnBuildExit (Hashtable buildParams, GameVersionInfo gameVersionInfo)
		{
		}

	}

}
