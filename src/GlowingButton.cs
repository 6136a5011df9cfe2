using UnityEngine;

// A button that glows while enabled
public class GlowingButton : MonoBehaviour
{
	public bool enable = true;
}
