/*
 * Debugger display proxy for a dictionary's key collection. Each time the debugger reads Items, it
 * copies the keys into a new array, and RootHidden shows the elements in place of the property.
 */
using System;
using System.Diagnostics;

namespace Quadanor.Core.Tools
{
	internal sealed class DictionaryKeyCollectionDebugView<TKey, TValue>
	{
		public DictionaryKeyCollectionDebugView(System.Collections.Generic.ICollection<TKey> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			this._collection = collection;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TKey[] Items
		{
			get
			{
				TKey[] array = new TKey[this._collection.Count];
				this._collection.CopyTo(array, 0);
				return array;
			}
		}

		private readonly System.Collections.Generic.ICollection<TKey> _collection;
	}
}
