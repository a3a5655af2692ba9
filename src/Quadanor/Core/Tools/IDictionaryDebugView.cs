/*
 * Debugger display proxy for a whole dictionary. Each read of Items copies every key/value pair
 * into a new array of Count entries, and RootHidden lists those pairs directly in the debugger.
 */
using System;
using System.Diagnostics;

namespace Quadanor.Core.Tools
{
	internal sealed class IDictionaryDebugView<K, V>
	{
		public IDictionaryDebugView(System.Collections.Generic.IDictionary<K, V> dictionary)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}
			this._dict = dictionary;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public System.Collections.Generic.KeyValuePair<K, V>[] Items
		{
			get
			{
				System.Collections.Generic.KeyValuePair<K, V>[] array = new System.Collections.Generic.KeyValuePair<K, V>[this._dict.Count];
				this._dict.CopyTo(array, 0);
				return array;
			}
		}

		private readonly System.Collections.Generic.IDictionary<K, V> _dict;
	}
}
