// Stand-in for Unity's UnityEngine.Assertions: Assert throws an AssertionException when raiseExceptions (the default), else logs it.
using System;

namespace UnityEngine.Assertions
{
	/// <summary>
	/// The engine's reset hook puts raiseExceptions back to true.
	/// </summary>
	public class AssertionException : Exception
	{
		private readonly string m_UserMessage;

		public AssertionException(string message, string userMessage) : base(message) { m_UserMessage = userMessage; }

		public override string Message { get { return m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage; } }
	}

	public static class Assert
	{
		public static bool raiseExceptions = true;

		static Assert() { Engine.s_Reset += () => raiseExceptions = true; }

		public static void IsTrue(bool condition) { IsTrue(condition, null); }

		public static void IsTrue(bool condition, string message)
		{
			if (!condition) Fail("Value was False\nExpected: True", message);
		}

		private static void Fail(string failure, string userMessage)
		{
			AssertionException e = new AssertionException("Assertion failed. " + failure, userMessage);
			if (raiseExceptions) throw e;
			Debug.LogException(e);
		}
	}
}
