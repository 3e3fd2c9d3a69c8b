/*
 * Fixed-capacity ring buffer that keeps the most recent items. Put writes at tail and, once full,
 * overwrites the oldest item by moving head along with tail; ToArray copies the items oldest
 * first. Clear resets the indices but leaves old values in the array.
 */
using System;

namespace System.IO
{
    public class CircularBuffer<T>
    {
        private int capacity;
        private int size;
        private int head;
        private int tail;
        private T[] buffer;

        public CircularBuffer(int capacity)
        {
            // Capacity zero is allowed: Put then ignores every item and ToArray returns an empty
            // array.
            if (capacity < 0)
            {
                throw new System.ArgumentException("capacity must be greater than or equal to zero.", "capacity");
            }

            this.capacity = capacity;
            this.size = 0;
            this.head = 0;
            this.tail = 0;
            this.buffer = new T[capacity];

        }

        public int Size
        {
            get { return size; }
        }

        public void Clear()
        {
            size = 0;
            head = 0;
            tail = 0;
        }

        public void Put(T item)
        {
            if (capacity == 0)
            {
                return;
            }

            buffer[tail] = item;
            tail++;
            if (tail == capacity)
            {
                tail = 0;
            }

            // Trace with capacity 3 and puts a, b, c, d: d lands in slot 0, tail and head both
            // become 1, size stays 3, and ToArray yields b, c, d.
            if (size == capacity)
            {
                head = tail;
            }

            size++;
            if (size > capacity)
            {
                size = capacity;
            }
        }

        public T[] ToArray()
        {
            T[] result = new T[size];

            int pos = 0;
            int i = 0;


            // head equal to tail means full when size is positive and empty when it is zero; the
            // empty case falls through to the else branch and copies nothing.
            if (head > tail || (head == tail && size > 0))
            {
                pos = head;

                for (; pos < capacity; pos += 1)
                {
                    result[i] = buffer[pos];
                    i++;
                }

                for (pos = 0; pos < tail; pos += 1)
                {
                    result[i] = buffer[pos];
                    i++;
                }
            }
            else
            {
                pos = head;
                for (; pos < tail; pos += 1)
                {
                    result[i] = buffer[pos];
                    i++;
                }
            }

            return result;
        }
    }
}
