/*
 * Serializable named list items and a generic list wrapper that hands out GUIDs, with GUI hooks
 * that subclasses override. FancyList<T> implements IList<T> over its public list field. Add and
 * AddNew stamp a fresh GUID on each item, while Insert and the indexer store items as given.
 * Remove and RemoveAt call the OnRemove hook before the item leaves the list. Lookups by name or
 * GUID scan in list order and return the first match, or null.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PropertyAttribute carrying the label that a property drawer can show for the field.
/// </summary>
public class FancyListAttribute : PropertyAttribute {
	public readonly string label;
	public readonly string newButtonLabel;
	public FancyListAttribute(string label) {
		this.label = label;
	}
}

[System.Serializable]
public class FancyListItem {
	public Rect drawRect = new Rect(0,0,0,0);
	public string name;
	private bool inited = false;
	public bool collapsed = false;
	public string itemGUID;
	private bool calculateHeight = false;

	public void _Init() {
		if(inited == true)
			return;
		InitItem();
	}
	
	public virtual void InitItem() {}

	public void ListGUISpace(int inSpace = 10) {
	}

	public void ListGUIBeginChangeCheck() {
	}

	public bool ListGUIEndChangeCheck() {
		return (false);
	}

	public void ListGUILabel( string inLabel ) {
	}

	public void ListGUIColor( string inLabel, ref Color inColor ) {
	}

	public void ListGUICheckbox( string inLabel, ref bool inBool ) {
	}

	public void ListGUICheckButton( string inLabel, ref bool inBool ) {
	}

	public bool ListGUIButton( string inLabel ) {
		bool bPressed = false;		
		
		return (bPressed);
	}

	public void ListGUITextField( string inLabel, ref string inText )	{	
	}

	public void ListGUIInt( string inLabel, ref int inInt )	{
	}

	public void ListGUIFloat( string inLabel, ref float inFloat ) {
	}

	public void ListGUIVector2( string inLabel, ref Vector2 inVector2 ) {
	}

	public void ListGUIVector3( string inLabel, ref Vector3 inVector3 ) {
	}

	public void ListGUISlider( string inLabel, ref float inFloat, float inMin, float inMax ) {
	}

	public void ListGUIFancyList<T>( string inLabel, T inFancyList ) {
	}

	public void ListGUIObject<T>( string inLabel, ref T inObj ) where T : UnityEngine.Object {
	}

	public void ListGUIEnum<T>( string inLabel, ref T inEnum ) where T : struct, IConvertible {
	}

	public void _OnGUI() {
	}

	public virtual void OnGUI() {
	}
	
	public virtual bool ShowHeaderOnly() {
		return(false);
	}
	
	public virtual void OnGUIHeader() {
	}
	
	/// <summary>
	/// Collapsed items report a height of 0 without running the GUI pass.
	/// </summary>
	public float _GetItemHeight() {
		if(collapsed == true)
			return(0);
		return(GetItemHeight());
	}

	/// <summary>
	/// The height comes from a measuring pass: drawRect is reset, _OnGUI runs with calculateHeight
	/// set, and the y it leaves in drawRect is returned.
	/// </summary>
	public float GetItemHeight() {
		calculateHeight = true;
		drawRect = new Rect(0,0,0,0);
		_OnGUI();
		calculateHeight = false;
		return(drawRect.y);
	}
}

[System.Serializable]
public class FancyList<T> : IList<T> where T : FancyListItem, new() {
	public List<T> list = new List<T>();
	public bool collapsable = true;
	public bool collapsed = true;
	private bool inited = false;

	#region PUBLIC INTERFACE

	#region IEnumerable implementation
	
	IEnumerator IEnumerable.GetEnumerator() {
		return(GetEnumerator());
	}

	#endregion

	#region IEnumerable<T> implementation

	public IEnumerator<T> GetEnumerator() {
	    // The list's struct enumerator is boxed to fit the interface return type.
	    return((IEnumerator<T>)list.GetEnumerator());
	}
	#endregion
	
	#region ICollection<T> implementation

	public void Add(T item) {
		// Any GUID the item already had is replaced, so an item added twice is in the list twice
		// under its latest GUID.
		item.itemGUID = System.Guid.NewGuid().ToString();
		list.Add(item);
	}

	public void Clear() {
		list.Clear();
	}

	public bool Contains(T item) {
		return(list.Contains(item));
	}

	public void CopyTo(T[] array, int arrayIndex) {
		list.CopyTo(array, arrayIndex);
	}

	public bool Remove(T item) {
		// OnRemove runs even when the item is not in the list and Remove then returns false.
		OnRemove(item);
		return(list.Remove(item));
	}

	public int Count {
		get { return(list.Count); }
	}

	public bool IsReadOnly	{
		get { return(false); }
	}
	
	#endregion

	#region IList<T> implementation
	
	public int IndexOf(T item) {
		return(list.IndexOf(item));
	}
	
	public void Insert(int index, T item) {
		// Unlike Add, Insert keeps the item's existing GUID.
		list.Insert(index, item);
	}
	
	public void RemoveAt(int index)	{
		OnRemove(list[index]);
		list.RemoveAt(index);
	}
	
	public T this[int index] {
		get {
			return list[index];
		}
		set {
			list[index] = value;
		}
	}
	
	#endregion

	public virtual bool ShowSortButton() {
		return(false);
	}

	/// <summary>
	/// The default order compares names with string.Compare, which is culture-sensitive and puts a
	/// null name first.
	/// </summary>
	public virtual int SortBy(T a, T b) {
		return(string.Compare(a.name,b.name));
	}

	public virtual void OnRemove(T inRemoved) {
	}

	public bool ListGUIButton( string inLabel ) {
		bool bPressed = false;		
		
		return (bPressed);
	}

	public void _OnGUI() {
	}

	public virtual void OnGUI() {
	}

	/// <summary>
	/// Items are built with new T() and named "Untitled", and InitItem runs before the item is
	/// placed in the list.
	/// </summary>
	public T AddNew(int inIndex = -1) {
		T newItem = null;
		T aItem = new T();
		aItem.name = "Untitled";
		aItem.itemGUID = System.Guid.NewGuid().ToString();
		newItem = (T)aItem;
		newItem.InitItem();
		// -1 appends; any other index inserts just after that index, clamped to the end: with 3
		// items, index 1 inserts at position 2 and index 5 at position 3.
		if(inIndex == -1) {
			list.Add(newItem);
		} else {
			list.Insert( Mathf.Min(list.Count,inIndex+1), newItem);
		}
		return(newItem);
	}

	public T GetRandomItem() {
		if(list.Count == 0)
			return(null);
		// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count-1;
		// an empty list returns null.
		return(list[UnityEngine.Random.Range(0,list.Count)]);
	}

	public string GetRandomItemName() {
		if(list.Count == 0)
			return(null);
		return(list[UnityEngine.Random.Range(0,list.Count)].name);
	}

	public T GetItemWithName( string inName ) {
		foreach(var item in list) {
			if(item.name == inName) {
				return(item);
			}
		}
		return(null);
	}

	public T GetItemWithGUID( string inGUID ) {
		foreach(var item in list) {
			if(item.itemGUID == inGUID) {
				return(item);
			}
		}
		return(null);
	}

	/// <summary>
	/// Names are copied in list order, with duplicates and nulls included.
	/// </summary>
	public List<string> GetItemNames() {
		List<string> names = new List<string>();
		foreach(var item in list) {
			names.Add(item.name);
		}
		return(names);
	}

	public string[] GetItemGUIDs() {
		List<string> guids = new List<string>();
		foreach(var item in list) {
			guids.Add(item.itemGUID);
		}
		return(guids.ToArray());
	}

	#endregion PUBLIC INTERFACE
}

/// <summary>
/// Stores a label, a class name and a variable name as given, for a property drawer to read.
/// </summary>
public class FancyListSelectorAttribute : PropertyAttribute {
	public readonly string label;
	public readonly string className;
	public readonly string varName;
	public FancyListSelectorAttribute(string label, string className, string varName) {
		this.label = label;
		this.className = className;
		this.varName = varName;
	}
}
