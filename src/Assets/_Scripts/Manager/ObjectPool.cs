/*
 * Rent reuses the most recently returned item, or clones the template when none is stored, and
 * then activates it. Return deactivates the item and stacks it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> where T : Component
{
	private readonly T template;

	private readonly Stack<T> pooled = new();

	public ObjectPool(T template) => this.template = template;

	public T Rent()
	{
		var item = pooled.Count > 0 ? pooled.Pop() : Object.Instantiate(template);
		item.gameObject.SetActive(true);
		return item;
	}

	public void Return(T item)
	{
		item.gameObject.SetActive(false);
		pooled.Push(item);
	}
}
