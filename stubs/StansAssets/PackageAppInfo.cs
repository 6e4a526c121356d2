// Stand-in for Stan's Assets' PackageAppInfo: the package info of the running app (only its name).
public class PackageAppInfo {
	
	public string packageName = "";
}
