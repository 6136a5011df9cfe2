// Stand-in for EZ GUI / SpriteManager 2 (Above and Beyond Software): the sprite and control classes the game calls.
// Nothing is drawn; texts, colours and values are kept, and a tap fires a control's delegate as EZ GUI does.
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	bool controlIsEnabled { get; set; }
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; }
}

public interface IUIListObject : IUIObject { }

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public Camera renderCamera;
	public void SetColor(Color c) { color = c; }
}

public class AutoSpriteBase : SpriteRoot
{
	public void PlayAnim(int index) { }
	public void StopAnim() { }
}

public class PackedSprite : AutoSpriteBase { }

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	EZValueChangedDelegate changeDelegate;
	public bool controlIsEnabled { get; set; } = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	// The control's label: the SpriteText on it or under it (one is made if it has none).
	public SpriteText spriteText { get { return GetComponentInChildren<SpriteText>() ?? gameObject.AddComponent<SpriteText>(); } }
	public string Text { get { return spriteText.Text; } set { spriteText.Text = value; } }

	protected void Awake() { _ = spriteText; }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate -= del; }

	/// <summary>Stand-in only: a tap on the control, handled as EZ GUI handles it (ignored while the control is disabled).</summary>
	public void Tap()
	{
		if (!controlIsEnabled) return;
		OnTap();
		for (Transform t = transform.parent; t != null; t = t.parent)
			foreach (UIScrollList list in t.GetComponents<UIScrollList>()) list.LastClickedControl = this;
		if (scriptWithMethodToInvoke != null) scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
		if (changeDelegate != null) changeDelegate(this);
	}
	protected virtual void OnTap() { }
}

public class UIButton : AutoSpriteControlBase
{
	public int methodIndex;
}

public class UIRadioBtn : AutoSpriteControlBase
{
	bool btnValue;
	// Radio buttons under the same parent with the same radioGroup form a group.
	public int radioGroup;

	public bool Value
	{
		get { return btnValue; }
		set { if (value) PopAllButtonsInGroup(); btnValue = value; }
	}

	public void PopAllButtonsInGroup()
	{
		foreach (UIRadioBtn b in (transform.parent ?? transform).GetComponentsInChildren<UIRadioBtn>(true))
			if (b.radioGroup == radioGroup && b.transform.parent == transform.parent) b.btnValue = false;
	}
	protected override void OnTap() { Value = true; }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int StateNum;
	public void SetToggleState(int s) { StateNum = s; }
	protected override void OnTap() { SetToggleState(StateNum + 1); }
}

public class UIProgressBar : AutoSpriteControlBase
{
	public float Value;
}

public class SpriteText : MonoBehaviour
{
	public string Text = "";
	public Color color = Color.white;
	public Camera renderCamera;
	public float characterSize = 1f;
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetCharacterSize(float size) { characterSize = size; }
	public void SetCamera(Camera c) { renderCamera = c; }
}
