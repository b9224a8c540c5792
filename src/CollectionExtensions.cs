/*
 * Moves one list element to another index by removing it, then reinserting it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CollectionExtensions
{
	public static void MoveElement<T>(this List<T> list, int oldIndex, int newIndex)
	{
		var tmp = list[oldIndex];
		list.RemoveAt(oldIndex);
		list.Insert(newIndex, tmp);
	}
}
