// Stand-in for FullSerializer's fsResult: whether a (de)serialization worked, and why not.
using System;

namespace FullSerializer
{
	public struct fsResult
	{
		private readonly string m_error;

		public static readonly fsResult Success = new fsResult(null);

		private fsResult(string error)
		{
			m_error = error;
		}

		public static fsResult Fail(string error)
		{
			return new fsResult(error);
		}

		public bool Failed { get { return m_error != null; } }

		public void AssertSuccessWithoutWarnings()
		{
			if (Failed)
				throw new Exception(m_error);
		}
	}
}
