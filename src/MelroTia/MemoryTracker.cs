/*
 * Reports Unity profiler memory counters as text and keeps integer-keyed groups of Unity objects
 * that can be destroyed together. StartRecording opens a recorder for every available
 * Memory-category counter measured in bytes or counts. UpdateRecording rebuilds the text from each
 * recorder's last sample, and StopRecording disposes the recorders; StartRecording calls
 * StopRecording first, so repeated starts do not leave earlier recorders open. Object groups are
 * filled by AddRecord and emptied by RemoveRecord or ClearRecords, which destroy the objects still
 * alive.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using Unity.Profiling;
using Unity.Profiling.LowLevel.Unsafe;

namespace MelroTia
{
    public static class MemoryTracker
    {
        #region Type Declarations

        /// <summary>
        /// Pairs an object with its instance id so a group can test for duplicates by id.
        /// </summary>
        private struct Record
        {
            public int Id;
            public Object Value;
        }

        #endregion
        #region Static Variables

        /// <summary>
        /// Rebuilt in place by UpdateRecording; MemoryData returns a new string built from it.
        /// </summary>
        private static StringBuilder _recordingData = new StringBuilder();
        /// <summary>
        /// Recorders keyed by counter name; each must be disposed, which StopRecording does before
        /// clearing the map.
        /// </summary>
        private static readonly Dictionary<string, ProfilerRecorder> _recording = new Dictionary<string, ProfilerRecorder>();
        /// <summary>
        /// Object groups keyed by a caller-chosen id; AddRecord creates a group only when it is
        /// about to add a non-null object.
        /// </summary>
        private static readonly Dictionary<int, List<Record>> _records = new Dictionary<int, List<Record>>();

        #endregion

        #region Properties

        public static string MemoryData => _recordingData.ToString();

        #endregion
        #region Public Methods

        /// <summary>
        /// Start recording memory nodes
        /// </summary>
        public static void StartRecording()
        {
            StopRecording();

            var handles = new List<ProfilerRecorderHandle>();
            ProfilerRecorderHandle.GetAvailable(handles);

            foreach (var handle in handles)
            {
                var rec = ProfilerRecorderHandle.GetDescription(handle);
                if (rec.Category == ProfilerCategory.Memory)
                {
                    if ((rec.UnitType == ProfilerMarkerDataUnit.Bytes) || (rec.UnitType == ProfilerMarkerDataUnit.Count))
                    {
                        // Capacity 1 keeps only the latest sample, which is all UpdateRecording
                        // reads through LastValue.
                        _recording.Add(rec.Name, ProfilerRecorder.StartNew(ProfilerCategory.Memory, rec.Name, 1, ProfilerRecorderOptions.Default));
                    }
                }
            }
        }

        /// <summary>
        /// Updates recording nodes must be launched in LateUpdate()
        /// </summary>
        public static void UpdateRecording()
        {
            // Setting Length to zero reuses the builder's buffer, so each call starts from an
            // empty report.
            _recordingData.Length = 0;

            foreach (var recording in _recording)
            {
                var value = recording.Value.LastValue;

                // Values over 2 GiB (2,147,483,648) print in gigabytes with one or two decimals;
                // the 2L makes the product a long.
                if (value > (1024 * 1024 * 1024 * 2L))
                {
                    var gB = value * 1.0 / (1024 * 1024 * 1024);
                    _recordingData.AppendLine($"{recording.Key}: {gB:.0#}GB");
                }
                else
                {
                    if (value > (1024 * 1024 * 2L))
                    {
                        // Between 2 MiB and 2 GiB, integer division truncates: 5,767,168 bytes
                        // (5.5 MiB) prints 5MB. Smaller values print unscaled with no unit.
                        value = value / (1024 * 1024);
                        _recordingData.AppendLine($"{recording.Key}: {value}MB");
                    }
                    else
                    {
                        _recordingData.AppendLine($"{recording.Key}: {value}");
                    }
                }
            }
        }

        public static void StopRecording()
        {
            foreach (var recording in _recording)
            {
                recording.Value.Dispose();
            }

            _recording.Clear();
        }

        /// <summary>
        /// Add objects to specific memory record group ID
        /// </summary>
        public static void AddRecord(int groupID, Object obj)
        {
            // Unity's overloaded null check also rejects objects that were already destroyed.
            if (obj == null) return;

            if (!_records.ContainsKey(groupID))
            {
                _records.Add(groupID, new List<Record>());
            }

            var id = obj.GetInstanceID();
            // Adding the same object twice to one group keeps a single entry, though one object
            // can sit in several groups.
            if (!_records[groupID].Exists(x => x.Id == id))
            {
                _records[groupID].Add(new Record { Id = id, Value = obj });
            }
        }

        /// <summary>
        /// Destroy all unused objects and remove that record group
        /// </summary>
        public static bool RemoveRecord(int groupID, bool removeMemory = true)
        {
            if (_records.ContainsKey(groupID))
            {
                // With removeMemory false the group is forgotten but its objects stay alive.
                if (removeMemory)
                    for (var i = 0; i < _records[groupID].Count; i++)
                    {
                        if (_records[groupID][i].Value != null)
                        {
                            // The null check skips objects destroyed elsewhere; Destroy takes
                            // effect after the current Update loop, not at once.
                            Object.Destroy(_records[groupID][i].Value);
                        }
                    }

                _records[groupID].Clear();
                _records.Remove(groupID);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Destroy all unused objects
        /// </summary>
        public static void ClearRecords()
        {
            foreach (var record in _records)
            {
                for (var i = 0; i < record.Value.Count; i++)
                {
                    if (record.Value[i].Value != null)
                    {
                        Object.Destroy(record.Value[i].Value);
                    }
                }

                record.Value.Clear();
            }

            // Each list is cleared inside the loop and the dictionary only afterwards, because
            // removing entries while enumerating it would throw.
            _records.Clear();
        }
        #endregion
    }
}
