// Stand-in for the NGUI UI library: a small working replacement of the widgets the project's
// scripts use. Each widget keeps its state and describes what it shows; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public override string Describe() { return "label \"" + text + "\"" + (enabled ? "" : " (hidden)"); }
}

public class UISprite : MonoBehaviour
{
	public float fillAmount = 1;
	public override string Describe() { return string.Format("sprite fill {0:0.00}", fillAmount) + (enabled ? "" : " (hidden)"); }
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public int width = 100, height = 100;
	public override string Describe() { return mainTexture ? string.Format("texture {0}x{1}", mainTexture.width, mainTexture.height) : "texture none"; }
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	public string defaultText = string.Empty;
	public override string Describe() { return "input \"" + value + "\" (default \"" + defaultText + "\")"; }
}

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// This is a plain field here; in NGUI, isEnabled is a property that reads and sets the enabled
	/// state of the button's collider.
	/// </summary>
	public bool isEnabled = true;
	public override string Describe() { return isEnabled ? "button" : "button (disabled)"; }
}

public class UIToggle : MonoBehaviour
{
	public bool value;
	public bool startsActive;
	void Start() { value = startsActive; }
	void OnClick() { value = !value; }
	public override string Describe() { return value ? "toggle on" : "toggle off"; }
}

public class UIPanel : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public class UISpriteAnimation : MonoBehaviour
{
	public int frame;
	public void SetFrame(int index) { frame = index; }
	public override string Describe() { return "animation frame " + frame; }
}

/// <summary>Lays its children out in one column.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 50;

	public List<Transform> GetChildList() { return transform.children.ToList(); }

	public void AddChild(Transform child) { child.parent = transform; }

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}

/// <summary>A drag from NGUI's event system arrives as OnDrag and moves the item.</summary>
public class UIDragDropItem : MonoBehaviour
{
	protected virtual void Start() { }
	protected virtual void OnDragDropMove(Vector3 delta) { transform.localPosition += delta; }
	protected void OnDrag(Vector2 delta) { OnDragDropMove(delta); }
}

/// <summary>Moves its object between from and to, and calls back on arrival.</summary>
public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 0.5f;
	private Action onFinished;
	private float factor;
	private int direction;

	public void SetOnFinished(Action callback) { onFinished = callback; }
	public void PlayForward() { direction = 1; }
	public void PlayReverse() { direction = -1; }

	/// <summary>
	/// Nothing moves until PlayForward or PlayReverse is called, whereas NGUI's tweens start
	/// playing forward as soon as they are enabled.
	/// </summary>
	void Update()
	{
		if (direction == 0) return;
		factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
		transform.localPosition = Vector3.Lerp(from, to, factor);
		if (factor != (direction > 0 ? 1 : 0)) return;
		direction = 0;
		if (onFinished != null) onFinished();
	}
}

public static class NGUITools
{
	public static void Destroy(UnityEngine.Object obj) { UnityEngine.Object.Destroy(obj); }
}
