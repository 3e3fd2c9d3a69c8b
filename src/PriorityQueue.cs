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
        int index2;
        for (int index1 = this.data.Count - 1; index1 > 0; index1 = index2)
        {
            index2 = (index1 - 1) / 2;
            if (this.data[index1].CompareTo(this.data[index2]) >= 0)
                break;
            T data1 = this.data[index1];
            this.data[index1] = this.data[index2];
            this.data[index2] = data1;
        }
    }

    public T Dequeue()
    {
        int index1 = this.data.Count - 1;
        T data1 = this.data[0];
        this.data[0] = this.data[index1];
        this.data.RemoveAt(index1);
        int index2 = index1 - 1;
        int index3 = 0;
        while (true)
        {
            int index4 = index3 * 2 + 1;
            if (index4 <= index2)
            {
                int index5 = index4 + 1;
                if (index5 <= index2 && this.data[index5].CompareTo(this.data[index4]) < 0)
                    index4 = index5;
                if (this.data[index3].CompareTo(this.data[index4]) > 0)
                {
                    T data2 = this.data[index3];
                    this.data[index3] = this.data[index4];
                    this.data[index4] = data2;
                    index3 = index4;
                }
                else
                    break;
            }
            else
                break;
        }
        return data1;
    }

    public T Peek() => this.data[0];

    public bool Contains(T item) => this.data.Contains(item);

    public List<T> ToList() => this.data;
}
