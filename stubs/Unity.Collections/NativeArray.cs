// Stand-in for the Unity engine: Unity.Collections.NativeArray, a plain view over a managed array.
namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        internal T[] array;
        internal NativeArray(T[] array) { this.array = array; }
        public T this[int index] { get => array[index]; set => array[index] = value; }
    }
}
