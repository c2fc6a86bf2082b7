/*
 * Contract for an item that draws itself in an inspector list, given one boolean.
 */
using UnityEngine;

public interface IInspectorListItem
{
	void DrawInspectorListItem(bool optionalParameter);
}
