/*
 * Caches Unity wait instructions so coroutines reuse one instance per duration instead of
 * allocating a new one on each yield. Seconds and RealSeconds look the duration up in a shared
 * dictionary, or in a separate dictionary per key object when a key is given, and create the
 * instruction on first request. End-of-frame and fixed-update waits are single shared instances.
 * Nothing is ever removed, so every distinct duration and key stays referenced for the life of the
 * program.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MelroTia;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using MelroTia.Manager;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia
{
    public static class Yielder
    {
        #region Static Variables
        /// <summary>
        /// Keyed by the exact float value, so 0.1f and a computed 0.1000001f become two separate
        /// entries.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> _intervals = new Dictionary<float, WaitForSeconds>(10);
        /// <summary>
        /// One inner cache per key object, matched by the key's equality and held by reference once
        /// added.
        /// </summary>
        private static readonly Dictionary<object, Dictionary<float, WaitForSeconds>> _customIntervals = new Dictionary<object, Dictionary<float, WaitForSeconds>>(10);
        private static readonly Dictionary<float, WaitForSecondsRealtime> _realIntervals = new Dictionary<float, WaitForSecondsRealtime>(10);
        private static readonly Dictionary<object, Dictionary<float, WaitForSecondsRealtime>> _customRealIntervals = new Dictionary<object, Dictionary<float, WaitForSecondsRealtime>>(10);
        private static readonly WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
        private static readonly WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();
        #endregion

        #region Properties
        /// <summary>
        /// WaitForEndOfFrame frame
        /// </summary>
        public static WaitForEndOfFrame EndOfFrame => _endOfFrame;

        /// <summary>
        /// WaitForFixedUpdate frame
        /// </summary>
        public static WaitForFixedUpdate FixedUpdate => _fixedUpdate;
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a YieldInstruction by seconds
        /// </summary>
        public static WaitForSeconds Seconds(float seconds, object key = null)
        {
            // A null key uses the shared cache; any other key gets its own, so equal durations
            // under different keys return different instances.
            if (key != null)
            {
                if (!_customIntervals.ContainsKey(key))
                {
                    _customIntervals.Add(key, new Dictionary<float, WaitForSeconds>(10));
                }

                if (!_customIntervals[key].ContainsKey(seconds))
                {
                    _customIntervals[key].Add(seconds, new WaitForSeconds(seconds));
                }

                return _customIntervals[key][seconds];
            }

            // Every keyless call with the same duration returns the same object.
            if (!_intervals.ContainsKey(seconds))
            {
                _intervals.Add(seconds, new WaitForSeconds(seconds));
            }

            return _intervals[seconds];
        }

        /// <summary>
        /// Returns a WaitForSecondsRealtime
        /// </summary>
        public static WaitForSecondsRealtime RealSeconds(float realSeconds, object key = null)
        {
            // Mirrors Seconds, but these instructions wait in unscaled time, so they still finish
            // while Time.timeScale is 0.
            if (key != null)
            {
                if (!_customRealIntervals.ContainsKey(key))
                {
                    _customRealIntervals.Add(key, new Dictionary<float, WaitForSecondsRealtime>(10));
                }

                if (!_customRealIntervals[key].ContainsKey(realSeconds))
                {
                    _customRealIntervals[key].Add(realSeconds, new WaitForSecondsRealtime(realSeconds));
                }

                return _customRealIntervals[key][realSeconds];
            }

            if (!_realIntervals.ContainsKey(realSeconds))
            {
                _realIntervals.Add(realSeconds, new WaitForSecondsRealtime(realSeconds));
            }

            return _realIntervals[realSeconds];
        }
        #endregion
    }
}
