// Stand-in for UnityEngine.SerializeField (Unity engine): marks a non-public field as saved with its
// object; Instantiate and JsonUtility honour it.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}
}
