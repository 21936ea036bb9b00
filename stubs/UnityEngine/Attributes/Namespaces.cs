// Stand-in for the UnityEngine.Serialization and UnityEngine.Assertions namespaces (Unity engine):
// the scripts import them; each holds the one type below so that the namespace exists.
using System;

namespace UnityEngine.Serialization
{
	/// <summary>Names a field's former name, so data saved under it still loads (JsonUtility reads it too).</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		private readonly string m_oldName;

		public FormerlySerializedAsAttribute(string oldName)
		{
			m_oldName = oldName;
		}

		public string oldName { get { return m_oldName; } }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Thrown by a failed assertion.</summary>
	public class AssertionException : Exception
	{
	}
}
