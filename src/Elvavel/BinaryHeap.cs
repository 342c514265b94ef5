using System;
using System.Collections.Generic;

namespace Elvavel {
/// <summary>
/// Min-heap: Remove takes out the item that comparison ranks least. An item whose rank drops while
/// in the heap keeps its place until Reorder is called for it.
/// </summary>
public class BinaryHeap<T> {

	public Comparison<T> comparison;
	List<T> items = new List<T> ();

	public int Count { get { return items.Count; } }

	public void Add(T item) {
		items.Add (item);
		SiftUp (items.Count - 1);
	}

	public T Remove() {
		T least = items [0];
		items [0] = items [items.Count - 1];
		items.RemoveAt (items.Count - 1);
		int i = 0;
		while (true) {
			int child = 2 * i + 1;
			if (child >= items.Count) break;
			if (child + 1 < items.Count && comparison (items [child + 1], items [child]) < 0) child++;
			if (comparison (items [child], items [i]) >= 0) break;
			Swap (i, child);
			i = child;
		}
		return least;
	}

	public void Reorder(T item) {
		SiftUp (items.IndexOf (item));
	}

	public void Clear() {
		items.Clear ();
	}

	// Moves the item at i up past every parent that ranks after it.
	void SiftUp(int i) {
		while (i > 0) {
			int parent = (i - 1) / 2;
			if (comparison (items [i], items [parent]) >= 0) break;
			Swap (i, parent);
			i = parent;
		}
	}

	void Swap(int a, int b) {
		T temp = items [a];
		items [a] = items [b];
		items [b] = temp;
	}
}

}
