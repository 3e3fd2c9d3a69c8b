// Stand-in for the Unity engine: Unity.Profiling recorders. The available counters are the .NET runtime's memory figures, read live.
using System;
using System.Collections.Generic;
namespace Unity.Profiling
{
    public readonly struct ProfilerCategory : IEquatable<ProfilerCategory>
    {
        readonly string name;
        ProfilerCategory(string name) { this.name = name; }
        public static ProfilerCategory Memory => new ProfilerCategory("Memory");
        public bool Equals(ProfilerCategory o) => name == o.name;
        public override bool Equals(object o) => o is ProfilerCategory c && Equals(c);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public static bool operator ==(ProfilerCategory a, ProfilerCategory b) => a.Equals(b);
        public static bool operator !=(ProfilerCategory a, ProfilerCategory b) => !a.Equals(b);
        public override string ToString() => name;
    }

    public enum ProfilerMarkerDataUnit : byte { Undefined = 0, TimeNanoseconds = 1, Bytes = 2, Count = 3, Percent = 4, FrequencyHz = 5 }

    [Flags]
    public enum ProfilerRecorderOptions { None = 0, StartImmediately = 1, WrapAroundWhenCapacityReached = 8, SumAllSamplesInFrame = 16, Default = 25 }

    public struct ProfilerRecorder : IDisposable
    {
        Func<long> read;
        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default) =>
            new ProfilerRecorder { read = LowLevel.Unsafe.ProfilerRecorderHandle.Counter(statName) };
        public long LastValue => read?.Invoke() ?? 0;
        public void Dispose() { read = null; }
    }
}

namespace Unity.Profiling.LowLevel.Unsafe
{
    public readonly struct ProfilerRecorderDescription
    {
        internal ProfilerRecorderDescription(string name) { Name = name; }
        public ProfilerCategory Category => ProfilerCategory.Memory;
        public ProfilerMarkerDataUnit UnitType => ProfilerMarkerDataUnit.Bytes;
        public string Name { get; }
    }

    public readonly struct ProfilerRecorderHandle
    {
        static readonly (string name, Func<long> read)[] counters =
        {
            ("GC Used Memory", () => GC.GetTotalMemory(false)),
            ("GC Reserved Memory", () => GC.GetGCMemoryInfo().HeapSizeBytes),
            ("System Used Memory", () => Environment.WorkingSet),
        };
        readonly int index;
        ProfilerRecorderHandle(int index) { this.index = index; }
        internal static Func<long> Counter(string name) => Array.Find(counters, c => c.name == name).read;
        public static void GetAvailable(List<ProfilerRecorderHandle> outRecorderHandleList)
        {
            outRecorderHandleList.Clear();
            for (int i = 0; i < counters.Length; i++) outRecorderHandleList.Add(new ProfilerRecorderHandle(i));
        }
        public static ProfilerRecorderDescription GetDescription(ProfilerRecorderHandle handle) => new ProfilerRecorderDescription(counters[handle.index].name);
    }
}
