/// <summary>
/// Holds a single package-name string as a static, mutable field.
/// </summary>
public class BillingCONST
{
	public static string PLUGIN_PKG = "peltaro.tow";
}
