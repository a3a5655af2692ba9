/*
 * Debugger display proxy for a dictionary's value collection. Each read of Items copies the values
 * into a fresh array, whose elements RootHidden shows directly instead of nesting them under the
 * property.
 */
using System;
using System.Diagnostics;

namespace Quadanor.Core.Tools
{
	internal sealed class DictionaryValueCollectionDebugView<TKey, TValue>
	{
		public DictionaryValueCollectionDebugView(System.Collections.Generic.ICollection<TValue> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			this._collection = collection;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TValue[] Items
		{
			get
			{
				TValue[] array = new TValue[this._collection.Count];
				this._collection.CopyTo(array, 0);
				return array;
			}
		}

		private readonly System.Collections.Generic.ICollection<TValue> _collection;
	}
}
