/// <summary>
/// Features sold in the store. IsFeatureUnlocked maps BYOR to "byor" and any other feature to
/// "gallery_unlock".
/// </summary>
public enum InAppFeatures
{
	BYOR,
	GALLERY
}
