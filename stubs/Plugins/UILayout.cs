// Stand-in for NGUI 2.x: layout components UIRoot, UITable, UIDraggablePanel, UIScrollBar and the bounds helper NGUIMath.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Measures widgets, as NGUI 2's NGUIMath.CalculateRelativeWidgetBounds does.
/// </summary>
internal static class NGUIMath
{
	/// <summary>
	/// Bounds of every active widget under 'content' (itself included), in the local space of 'relativeTo'.
	/// A widget covers relativeSize around its position in its own local space (centre pivot).
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

		for (int i = 0; i < widgets.Length; ++i)
		{
			Transform t = widgets[i].transform;
			Vector2 half = widgets[i].relativeSize * 0.5f;

			for (int c = 0; c < 4; ++c)
			{
				Vector3 corner = new Vector3((c & 1) == 0 ? -half.x : half.x, (c & 2) == 0 ? -half.y : half.y, 0f);
				Vector3 v = relativeTo.InverseTransformPoint(t.TransformPoint(corner));
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

/// <summary>
/// Root of an NGUI hierarchy. Scales itself so that 'manualHeight' UI units fill the screen height
/// (NGUI 2 fixed-size scaling); the game divides by it to turn screen pixels into UI units.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>Height of the screen in UI units.</summary>
	public int manualHeight = 720;

	void Update()
	{
		if (manualHeight > 0)
		{
			float size = 2f / manualHeight;
			transform.localScale = new Vector3(size, size, size);
		}
	}
}

/// <summary>
/// Lays its active children out in one column, sorted by name, each below the previous one.
/// </summary>
public class UITable : MonoBehaviour
{
	void Start()
	{
		Reposition();
	}

	/// <summary>Repositions the children now (call after their content changed).</summary>
	public void Reposition()
	{
		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform child = myTrans.GetChild(i);
			if (child.gameObject.active) children.Add(child);
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		float yOffset = 0f;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			Vector3 scale = t.localScale;
			Vector3 bMin = new Vector3(b.min.x * scale.x, b.min.y * scale.y, b.min.z * scale.z);
			Vector3 bMax = new Vector3(b.max.x * scale.x, b.max.y * scale.y, b.max.z * scale.z);

			// Left edge on the table's x = 0, top edge 'yOffset' below the table's origin
			Vector3 pos = t.localPosition;
			pos.x = -bMin.x;
			pos.y = -yOffset - bMax.y;
			t.localPosition = pos;

			yOffset += bMax.y - bMin.y;
		}
	}
}

/// <summary>
/// A panel whose content can be dragged.
/// </summary>
public class UIDraggablePanel : IgnoreTimeScale
{
	/// <summary>
	/// Brings the scroll bars up to date with the content; recalculateBounds = true after the content changed
	/// (the stand-in has no scroll bars attached and keeps no content bounds, so there is nothing to renew).
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}
}

/// <summary>
/// A scroll bar; the game only keeps references to it next to its draggable panels.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
}
