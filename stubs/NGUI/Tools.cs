// Replacement for NGUI (UI kit), written from its callers in src/: NGUITools and NGUIMath helpers.
using UnityEngine;

public static class NGUITools
{
	// A new child GameObject carrying T, on the parent's layer, with an identity local pose.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.layer = parent.layer;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go.AddComponent<T>();
	}

	// This object only; GuiWidget walks the children itself.
	public static void SetActive(GameObject go, bool state)
	{
		go.active = state;
	}
}

public static class NGUIMath
{
	// Bounds, in root's local space, of the flat unit boxes of the widgets under root (each scaled by its transforms).
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		Vector3 min = Vector3.one * float.MaxValue, max = -min;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = new Vector3((i & 1) - 0.5f, (i >> 1) - 0.5f, 0f);
				for (Transform t = w.transform; t != root; t = t.parent)
					p = t.localRotation * Vector3.Scale(t.localScale, p) + t.localPosition;
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		return min.x > max.x ? new Bounds(Vector3.zero, Vector3.zero) : new Bounds((min + max) * 0.5f, max - min);
	}
}
