/*
 * Generic binary min-heap stored in a List, where the item with the smallest CompareTo value is
 * dequeued first. Enqueue appends and sifts the item up. Dequeue moves the last item to the root
 * and sifts it down. Items that compare equal come out in no fixed order. Dequeue and Peek on an
 * empty queue throw from the List indexer.
 */
using System;
using System.Collections.Generic;

public class PriorityQueue<T> where T : IComparable<T>
{
    private List<T> data;

    public int Count => this.data.Count;

    public PriorityQueue() => this.data = new List<T>();

    public void Enqueue(T item)
    {
        this.data.Add(item);
        int parentIndex;
        for (int childIndex = this.data.Count - 1; childIndex > 0; childIndex = parentIndex)
        {
            // The parent of index i is (i - 1) / 2, for example index 5 to index 2 and index 2 to
            // index 0.
            parentIndex = (childIndex - 1) / 2;
            // Sifting stops on a tie as well, so an equal item is never moved above its parent.
            if (this.data[childIndex].CompareTo(this.data[parentIndex]) >= 0)
                break;
            T swapped = this.data[childIndex];
            this.data[childIndex] = this.data[parentIndex];
            this.data[parentIndex] = swapped;
        }
    }

    public T Dequeue()
    {
        int lastIndex = this.data.Count - 1;
        T front = this.data[0];
        this.data[0] = this.data[lastIndex];
        this.data.RemoveAt(lastIndex);
        // maxIndex is the last valid index after removal. With 4 items, lastIndex is 3 and
        // maxIndex is 2. With 1 item, maxIndex is -1 and the loop exits at once.
        int maxIndex = lastIndex - 1;
        int parentIndex = 0;
        while (true)
        {
            int childIndex = parentIndex * 2 + 1;
            if (childIndex <= maxIndex)
            {
                int rightChildIndex = childIndex + 1;
                // The smaller of the two children is the one compared and swapped with the parent.
                if (rightChildIndex <= maxIndex && this.data[rightChildIndex].CompareTo(this.data[childIndex]) < 0)
                    childIndex = rightChildIndex;
                if (this.data[parentIndex].CompareTo(this.data[childIndex]) > 0)
                {
                    T swapped = this.data[parentIndex];
                    this.data[parentIndex] = this.data[childIndex];
                    this.data[childIndex] = swapped;
                    parentIndex = childIndex;
                }
                else
                    break;
            }
            else
                break;
        }
        return front;
    }

    public T Peek() => this.data[0];

    /// <summary>
    /// This is a linear scan using default equality, which is reference equality for WalkPointNode
    /// because it defines only CompareTo.
    /// </summary>
    public bool Contains(T item) => this.data.Contains(item);

    /// <summary>
    /// Returns the internal list itself, in heap order rather than sorted order.
    /// </summary>
    public List<T> ToList() => this.data;
}
