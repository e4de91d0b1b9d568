/// <summary>
/// Asset bundle loading; not used while GameMain.UseAssetBundles is off.
/// </summary>
public class BundleManager
{
}
