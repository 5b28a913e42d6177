/*
 * Java package prefix joined with class names to reach the plugin's Android classes.
 */
using UnityEngine;

public class SNPluginCONST {
	
	public static string  PLUGIN_PKG = "com.telrarix.social";	
}
