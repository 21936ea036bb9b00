// Stand-in for UnityEngine.Shader (Unity engine): property ids.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		// Ids are handed out once per name and never cleared, so ids cached in static fields stay valid.
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

		internal Shader()
		{
		}

		/// <summary>A stable id per property name.</summary>
		public static int PropertyToID(string name)
		{
			lock (propertyIds)
			{
				int id;
				if (!propertyIds.TryGetValue(name, out id))
				{
					id = propertyIds.Count + 1;
					propertyIds[name] = id;
				}
				return id;
			}
		}
	}
}
