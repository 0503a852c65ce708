// Stand-in for the NGUI 2.x user interface plug-in (Tasharen): grid and table layouts, the spring that
// moves a panel, centring on a child, and the draggable panel and scroll bar holders.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Lays the children out in cells, line after line, maxPerLine cells a line (0: a single line).
	public void Reposition()
	{
		List<Transform> list = NGUITools.GetChildren(transform, hideInactive, sorted);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	// Every child is given this size; nothing is measured since nothing is drawn.
	public static Vector2 childSize = new Vector2(100f, 100f);

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	public List<Transform> children { get { return NGUITools.GetChildren(transform, hideInactive, sorted); } }

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Places the children in rows of `columns` (0: one column), each cell childSize plus padding.
	public void Reposition()
	{
		float w = childSize.x + padding.x * 2f, h = childSize.y + padding.y * 2f;
		float sign = direction == Direction.Down ? -1f : 1f;
		int col = 0, row = 0;
		foreach (Transform t in children)
		{
			t.localPosition = new Vector3(padding.x + w * col, sign * (padding.y + h * row), t.localPosition.z);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				++row;
			}
			else if (columns <= 0) ++row;
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
}

// Moves a panel's local position towards a target, then reports that it has arrived.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 pos = transform.localPosition;
		float f = 1f - Mathf.Exp(-strength * Time.deltaTime);
		pos = Vector3.Lerp(pos, target, f);
		if ((pos - target).magnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Springs the panel above so that the child nearest to the centre of its clip area comes to that
// centre (the clip area stays put in the panel's parent space while the panel moves).
public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null) return;
		Transform pt = panel.transform;
		Transform space = pt.parent;
		Vector3 center = new Vector3(panel.clipRange.x, panel.clipRange.y, 0f);
		float best = float.MaxValue;
		Transform closest = null;
		foreach (Transform t in NGUITools.GetChildren(transform, true, false))
		{
			Vector3 p = space != null ? space.InverseTransformPoint(t.position) : t.position;
			float d = (p - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest == null) return;
		mCenteredObject = closest.gameObject;
		Vector3 offset = (space != null ? space.InverseTransformPoint(closest.position) : closest.position) - center;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, 8f).onFinished = onFinished;
	}
}
