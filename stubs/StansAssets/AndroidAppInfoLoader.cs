// Stand-in for Stan's Assets' AndroidAppInfoLoader: reports this host's package, which has no Android package name ("").
using System;
using UnityEngine;

public class AndroidAppInfoLoader : SA.Common.Pattern.Singleton<AndroidAppInfoLoader> {
	
	public static event Action<PackageAppInfo> ActionPacakgeInfoLoaded;
	
	static AndroidAppInfoLoader () {
		Loop.OnReset += () => ActionPacakgeInfoLoaded = null;
	}
	
	public void LoadPackageInfo () {
		// This host is no Android package: the name stays empty, never the game's bundle identifier.
		PackageAppInfo info = new PackageAppInfo();
		
		if(ActionPacakgeInfoLoaded != null) ActionPacakgeInfoLoaded(info);
	}
}
