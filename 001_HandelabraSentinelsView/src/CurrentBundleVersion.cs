/*
 * Holds the app's bundle identifier, version string and integer build code as static read-only
 * values.
 */
using UnityEngine;

public class CurrentBundleVersion
{
	public static readonly string bundleIdentifier = "com.handelabra.Sentinels";
    public static readonly string version = "1.6.2";
    public static readonly int versionCode = 379;
}
