// Stand-in for ExitGames.Client.Photon.Hashtable: a dictionary whose indexer answers null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}
