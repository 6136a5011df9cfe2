using UnityEngine;

public class BaseScreen : MonoBehaviour
{
	// The screen's content: its child "CM", which holds the controls.
	protected Transform m_CM;

	protected void Start()
	{
		m_CM = AsyncUtility.FindTransform(transform, "CM");
	}
}
