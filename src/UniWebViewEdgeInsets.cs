/*
 * Four integer margins, serializable by Unity, with value equality across all four fields; the ==
 * and != operators go through object.Equals, so they agree with Equals.
 */
using System;
using UnityEngine;

[Serializable]
public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
		
	public override int GetHashCode ()
	{
		// Equal insets give equal sums, which is all a hash needs; (1,2,3,4) and (4,3,2,1) both
		// hash from 10.
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals (object obj)
	{
		if (obj == null) {
			return false;
		}
		// An exact type match is required, so a subclass instance never equals a base instance.
		if (GetType() != obj.GetType()) {
			return false;
		}

		UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;

		return top == other.top && left == other.left && bottom == other.bottom && right == other.right;
	}

	/// <summary>
	/// Two null operands compare equal; one null operand compares unequal.
	/// </summary>
	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return Equals (inset1, inset2);
	}

	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !Equals (inset1, inset2);
	}
}
