using System;

namespace LANNOLIX.Collections.Reorderable
{
	/// <summary>
	/// Marks a ReorderableList or ReorderableDictionary field for the editor's list drawer; the
	/// fields say how the drawer shows and edits it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ReorderableAttribute : Attribute
	{
		public bool paginate;
		public int pageSize;
		public string elementName;
		public bool add = true;
		public bool remove = true;
		public bool draggable = true;
		public int order;
		public bool sortable = true;
	}
}
