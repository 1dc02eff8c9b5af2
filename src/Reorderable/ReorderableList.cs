using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANNOLIX.Collections.Reorderable
{
	/// <summary>
	/// A list that Unity serializes and the editor draws as a reorderable list; derive a
	/// [Serializable] class from it for each element type.
	/// </summary>
	[Serializable]
	public class ReorderableList<T>
	{
		[SerializeField]
		List<T> list = new List<T>();

		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		public void Add(T item)
		{
			list.Add(item);
		}

		public List<T>.Enumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
