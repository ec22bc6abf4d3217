// Part of the NGUI stand-in: BetterList<T>, a growable list with a public size and an indexer.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size;

    /// <summary>
    /// Indices at or past size throw here even when the buffer holds them; NGUI's BetterList reads
    /// and writes buffer[i] directly.
    /// </summary>
    public T this[int i]
    {
        get
        {
            if (i < 0 || i >= size) throw new ArgumentOutOfRangeException("i");
            return buffer[i];
        }
        set
        {
            if (i < 0 || i >= size) throw new ArgumentOutOfRangeException("i");
            buffer[i] = value;
        }
    }

    public void Add(T item)
    {
        if (buffer == null) buffer = new T[8];
        else if (size == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
        buffer[size++] = item;
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        return Array.IndexOf(buffer, item, 0, size);
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
