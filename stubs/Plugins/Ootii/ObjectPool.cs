// Replacement for com.ootii.Collections.ObjectPool: a growable pool of reusable objects.
using System.Collections.Generic;

namespace com.ootii.Collections
{
	public sealed class ObjectPool<T> where T : new()
	{
		readonly Stack<T> free = new Stack<T>();
		readonly int growSize;

		public ObjectPool(int size, int growSize = 1)
		{
			this.growSize = growSize < 1 ? 1 : growSize;
			Grow(size);
		}

		void Grow(int n) { for (int i = 0; i < n; i++) free.Push(new T()); }

		public T Allocate()
		{
			if (free.Count == 0) Grow(growSize);
			return free.Pop();
		}

		public void Release(T item)
		{
			if (item != null) free.Push(item);
		}
	}
}
