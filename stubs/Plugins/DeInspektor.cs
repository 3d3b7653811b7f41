// Stand-in for DeInspektor's attributes (DG.DeInspektor.Attributes): inspector hints that only carry their arguments.
using System;
using UnityEngine;

namespace DG.DeInspektor.Attributes
{
	public enum Condition { IsNull, IsNotNull }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class DeCommentAttribute : PropertyAttribute
	{
		public readonly string text;
		public DeCommentAttribute(string text) { this.text = text; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class DeBeginDisabledAttribute : PropertyAttribute
	{
		public readonly string propertyToCompare;
		public readonly object value;
		public readonly Condition condition;
		public DeBeginDisabledAttribute(string propertyToCompare, bool value) { this.propertyToCompare = propertyToCompare; this.value = value; }
		public DeBeginDisabledAttribute(string propertyToCompare, Condition condition) { this.propertyToCompare = propertyToCompare; this.condition = condition; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class DeEndDisabledAttribute : PropertyAttribute
	{
	}
}
