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
		Vector3 point = new Vector2(r.xMin, r.yMin);
		Vector3 point2 = new Vector2(r.xMax, r.yMax);
		point = m.MultiplyPoint(point);
		point2 = m.MultiplyPoint(point2);
		r.xMin = point.x;
		r.yMin = point.y;
		r.xMax = point2.x;
		r.yMax = point2.y;
		return r;
	}
}
