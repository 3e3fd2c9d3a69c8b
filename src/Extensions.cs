/*
 * Static extension helpers for Unity objects and plain data: snapping a ScrollRect to a child,
 * instantiating prefabs and fetching a component, clearing or searching transform hierarchies,
 * linear remapping, in-place shuffling, color parsing and weekday arithmetic. The helpers are
 * independent except that the stack shuffle reuses the list shuffle, and both draw from one shared
 * System.Random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
	static System.Random rng = new System.Random();

	public static void SnapTo(this ScrollRect scroller, RectTransform child)
	{
		if (child)
		{
			// Forces a layout pass first, so the positions read below reflect the latest layout.
			Canvas.ForceUpdateCanvases();

			Vector2 viewportLocalPosition = scroller.transform.InverseTransformPoint(scroller.content.position);
			Vector2 childLocalPosition = scroller.transform.InverseTransformPoint(child.position);
			// Content shift that brings the child to where the content origin sits. Axes the
			// scroller does not scroll along keep the content's current coordinate.
			Vector2 result = viewportLocalPosition - childLocalPosition;

			if (!scroller.horizontal) result.x = viewportLocalPosition.x;
			if (!scroller.vertical) result.y = viewportLocalPosition.y;
			scroller.content.anchoredPosition = result;
		}
	}

	public static T CheckAndSpawn<T>(this GameObject prefab, string name) where T : UnityEngine.Object
	{
		if (prefab == null)
		{
			return null;
		}

		if (prefab.GetComponent<T>() == null)
			prefab.GetComponentInChildren<T>();

		GameObject go = GameObject.Instantiate(prefab);
		// Looks on the clone root first and then in its children, returning null when neither has
		// T.
		T result = go.GetComponent<T>();
		if (result == null)
			result = go.GetComponentInChildren<T>();

		return result;
	}

	public static T CheckAndSpawn<T>(this GameObject prefab, string name, Transform anchor) where T : UnityEngine.Object
	{
		if (prefab == null)
			return null;

		if (prefab.GetComponent<T>() == null)
			prefab.GetComponentInChildren<T>();

		GameObject go = GameObject.Instantiate(prefab);
		// A null anchor places the clone at the world origin with no rotation and logs a warning
		// naming the prefab.
		if (anchor != null)
		{
			go.transform.position = anchor.position;
			go.transform.rotation = anchor.rotation;
		}
		else
		{
			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			Debug.LogWarning(string.Format("The prefab {0} is trying to be instantiated on a non existant anchor. It will be instantiated in 0, 0, 0.", name));
		}

		T result = go.GetComponent<T>();
		if (result == null)
			result = go.GetComponentInChildren<T>();

		return result;
	}

	public static void RemoveAllChildren(this Transform trans)
	{
		// Detaching before Destroy drops childCount at once, because Destroy is deferred to the
		// end of the frame. Without it, the loop would spin on the same child forever.
		while (trans.childCount > 0)
		{
			var c = trans.GetChild(0);
			c.SetParent(null);
			GameObject.Destroy(c.gameObject);
		}
	}

	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		// Linear map from [from1,to1] to [from2,to2]. For example, 5 in 0..10 mapped to 100..200
		// gives 5/10*100+100 = 150. Values outside the source range extrapolate.
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	public static void GoToZero(this Transform trans)
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}

	public static void GoToTransform(this Transform trans, Transform origin)
	{
		if (origin == null)
		{
			GoToZero(trans);
			return;
		}

		trans.localPosition = origin.localPosition;
		trans.localRotation = origin.localRotation;
		trans.localScale = origin.localScale;
	}

	public static bool ContainsAllParts(this string value, string[] parts)
	{
		for (int i = 0; i < parts.Length; i++)
			if (!value.Contains(parts[i])) return false;
		return true;
	}

	//This function shuffles any generic list using the Fisher-Yates shuffle.
	public static void Shuffle<T>(this IList<T> list)
	{
		// Walks n down from Count, and each step swaps a uniformly picked index in [0, n) into
		// slot n-1. Lists of zero or one item are left as they are.
		int n = list.Count;
		while (n > 1)
		{
			int k = (rng.Next(0, n) % n);
			n--;
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	public static Stack<T> Shuffle<T>(this Stack<T> stack)
	{
		// Copies in pop order, shuffles, then pushes back, so the returned object is the same
		// stack, reordered.
		var list = new List<T>(stack.Count);
		foreach (T t in stack)
			list.Add(t);

		list.Shuffle();
		stack.Clear();
		foreach (T t in list)
			stack.Push(t);

		return stack;
	}

	public static Color StringToColor(this Color color, string source)
	{
		// Prefixes '#' when absent, so bare hex such as FF0000 parses as an HTML color.
		if (!source.Contains("#"))
			source = "#" + source;

		ColorUtility.TryParseHtmlString(source, out color);
		return color;
	}

	public static string ColorToString(this Color color)
	{
		return ColorUtility.ToHtmlStringRGB(color);
	}

	public static void destroyAllChildren(this Transform transform)
	{
		// Destroy is deferred, so the children stay attached until the frame ends.
		for (int i = transform.childCount - 1; i >= 0; i--)
			UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
	}

	public static void destroyAllChildrenNotBone(Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			GameObject go = transform.GetChild(i).gameObject;
			if (!go.name.StartsWith("Bip001")) GameObject.Destroy(go);
		}
	}

	public static System.DateTime GetNextWeekday(System.DateTime currentDate, System.DayOfWeek day)
	{
		// Days until the given weekday, 0 when it is today. For example, from Friday(5) to
		// Monday(1): (1-5+7)%7 = 3.
		int daysToAdd = ((int)day - (int)currentDate.DayOfWeek + 7) % 7;
		return currentDate.AddDays(daysToAdd);
	}

	public static System.DateTime getWeeksDay(System.DateTime currentDate, System.DayOfWeek day)
	{
		// Signed offset within a Sunday-first week, and Sunday with a negative offset moves
		// forward a week. For example, from Wednesday(3), Monday gives -2, and Sunday gives -3,
		// then 4.
		int daysToAdd = ((int)day - (int)currentDate.DayOfWeek) % 7;
		if (day == System.DayOfWeek.Sunday && daysToAdd < 0)
		{
			daysToAdd += 7;
		}
		return currentDate.AddDays(daysToAdd);
	}

	public static GameObject FindChildRecursive(this GameObject go, string name)
	{

		foreach (Transform t in go.transform)
		{
			var goResult = t.gameObject;
			// Checks each child's name before descending into it, depth-first, and returns the
			// first match in child order or null.
			if (goResult.name != name && t.childCount > 0)
				goResult = FindChildRecursive(goResult, name);

			if (goResult != null && goResult.name == name) return goResult;
		}

		return null;
	}

	public static GameObject FindChildRecursive(this GameObject go, System.Predicate<GameObject> predicate)
	{
		foreach (Transform t in go.transform)
		{
			var goResult = t.gameObject;
			bool ok = predicate(goResult);
			if (!ok && t.childCount > 0)
			{
				goResult = FindChildRecursive(goResult, predicate);
				ok = goResult != null;
			}

			if (goResult != null && ok)
				return goResult;
		}

		return null;
	}

	public static T FindChildRecursive<T>(this GameObject go) where T : MonoBehaviour
	{
		foreach (Transform t in go.transform)
		{
			var goResult = t.gameObject;
			T comp = goResult.GetComponent<T>();
			if (comp == null && t.childCount > 0)
				comp = FindChildRecursive<T>(goResult);

			if (goResult != null && comp != null)
				return comp;
		}

		return null;
	}

	public static void ChangeLayerRecursive(this GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform t in go.transform) ChangeLayerRecursive(t.gameObject, layer);
	}

	// EXTENSION METHODS
	public static bool CaseContains(this string text, string value,
									System.StringComparison stringComparison = System.StringComparison.CurrentCultureIgnoreCase)
	{
		// Case-insensitive in the current culture unless another comparison is passed.
		return text.IndexOf(value, stringComparison) >= 0;
	}
}
