// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary file under Resources,
// loaded by Resources.Load<TextAsset>.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes, string name)
		{
			data = bytes ?? new byte[0];
			this.name = name;
		}

		/// <summary>The file's content as UTF-8 text (a byte order mark is skipped).</summary>
		public string text
		{
			get
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
