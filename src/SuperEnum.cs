using UnityEngine;

[System.Serializable]
public class SuperEnum
{
	[SerializeField]
	private string val;

	public override string ToString()
	{
		return val;
	}

	public void Set(string s)
	{
		val = s;
	}

	public static bool operator !=(SuperEnum a, SuperEnum b)
	{
		return !(a == b);
	}

	public static bool operator ==(SuperEnum a, SuperEnum b)
	{
		// Casting to object makes these null checks use reference comparison instead of calling
		// this operator again.
		if (a as System.Object == null && b as System.Object == null)
		{
			return true;
		}

		if (a as System.Object == null || b as System.Object == null)
		{
			return false;
		}

		// Together, the two IsAssignableFrom checks require exactly the same runtime type, so a
		// subclass instance never equals a base-class instance.
		if (false == a.GetType().IsAssignableFrom(b.GetType()))
		{
			return false;
		}

		if (false == b.GetType().IsAssignableFrom(a.GetType()))
		{
			return false;
		}

		// String CompareTo uses the current culture for the comparison.
		return a.val.CompareTo(b.val) == 0;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		if (false == this.GetType().IsAssignableFrom(obj.GetType()))
		{
			return false;
		}

		if (false == obj.GetType().IsAssignableFrom(this.GetType()))
		{
			return false;
		}

		return this == obj as SuperEnum;
	}

	public override int GetHashCode()
	{
		// With no value set, the hash falls back to the object's default hash.
		if (val == null)
		{
			return base.GetHashCode();
		}
		else
		{
			return ToString().GetHashCode();
		}
	}

}
