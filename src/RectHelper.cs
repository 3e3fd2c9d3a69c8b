using UnityEngine;

public static class RectHelper {

	// Returns new Matrix with transformation from class instance.
	public static Matrix4x4 TransformTo(this Transform from, Transform to) {
		return to.worldToLocalMatrix * from.localToWorldMatrix;
	}

	// Returns new Rect with parameters from class instance relative to another Transform.
	public static Rect RectRelativeTo(this RectTransform transform, Transform to) {
		Matrix4x4 m = transform.TransformTo(to);

		Rect r = transform.rect;
		Vector3 minPoint = new Vector2(r.xMin, r.yMin);
		Vector3 maxPoint = new Vector2(r.xMax, r.yMax);
		minPoint = m.MultiplyPoint(minPoint);
		maxPoint = m.MultiplyPoint(maxPoint);
		r.xMin = minPoint.x;
		r.yMin = minPoint.y;
		r.xMax = maxPoint.x;
		r.yMax = maxPoint.y;
		return r;
	}
}
