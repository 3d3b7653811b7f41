/*
 * Holds four integer insets, one per edge, as a serializable value with field-wise equality. The
 * == and != operators route through Equals, which compares all four fields after an exact type
 * check, and GetHashCode derives from their sum, so equal insets always hash alike.
 */
using System;

/// <summary>
/// Object to represent the edge insets from safety area for notches and status bar. Leave it empty won't apply any inset to the web content.
/// </summary>
/// <remarks>
/// This object will help user to handle safety area on some devices like iPhone X. It let you control the inset from safety area.
/// </remarks>
[Serializable]
public class UniWebViewEdgeInsets
{
	/// <summary>
	/// The inset for top.
	/// </summary>
	public int top;
	/// <summary>
	/// The inset for left.
	/// </summary>
	public int left;
	/// <summary>
	/// The inset for bottom.
	/// </summary>
	public int bottom;
	/// <summary>
	/// The inset for right.
	/// </summary>
	public int right;

	/// <summary>
	/// Init an insets with the specified inset on each side.
	/// </summary>
	/// <param name='aTop'>
	/// Inset from top.
	/// </param>
	/// <param name='aLeft'>
	/// Inset from left.
	/// </param>
	/// <param name='aBottom'>
	/// Inset from bottom.
	/// </param>
	/// <param name='aRight'>
	/// Inset from right.
	/// </param>
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		this.top = aTop;
		this.left = aLeft;
		this.bottom = aBottom;
		this.right = aRight;
	}

	/// <summary>
	/// Operator for equal comparing.
	/// </summary>
	/// <param name='inset1'></param>
	/// <param name='inset2'></param>
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		// Two nulls are equal, one null is not, and otherwise the left operand's Equals decides.
		return Equals(inset1, inset2);
	}

	/// <summary>
	/// Operator for not equal comparing.
	/// </summary>
	/// <param name='inset1'></param>
	/// <param name='inset2'></param>
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !Equals(inset1, inset2);
	}

	/// <summary>
	/// Creates a hash code for this object.
	/// </summary>
	public override int GetHashCode ()
	{
		// Summing the fields means insets with the same total, such as (1,2,0,0) and (0,0,3,0),
		// share a hash; Equals still tells them apart.
		return (top + left + bottom + right).GetHashCode();
	}

	/// <summary>
	/// Determines whether this instance is equal to the specified object.
	/// </summary>
	/// <param name="obj">Object to be compared.</param>
	/// <returns><c>true</c> if this instance is equal to the specified object; otherwise, <c>false</c>.</returns>
	public override bool Equals (object obj)
	{
		// An exact type match is required, so an instance of a subclass never equals a base
		// instance.
		if(obj == null || GetType() != obj.GetType()) 
		{
			return false;
		}

		UniWebViewEdgeInsets b = (UniWebViewEdgeInsets)obj;
		return this.top == b.top && this.left == b.left && this.bottom == b.bottom && this.right == b.right;
	}
}
