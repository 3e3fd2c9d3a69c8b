/*
 * Turns on highlight objects in response to feature-unlock notifications, and turns them off again
 * when this component is disabled. ActiveHightlight compares the notification text with each
 * entry's Key. Each match sets the entry's Target to its Active flag, records the entry, and
 * removes the notification through NotificationManager. OnDisable deactivates every recorded
 * Target and clears the record.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroTia.UI
{

    public class UIHighlight : MonoBehaviour
    {
            [Serializable]
            public class HighlightData
            {
                public string Key;
                public GameObject Target;
                public bool Active = true;
            }

            [SerializeField] private HighlightData[] _data = new HighlightData[0];

            private readonly List<HighlightData> _activeData = new List<HighlightData>();

            private void OnDisable()
            {
                for(int i = 0; i < _activeData.Count; i++) {
                    if (_activeData[i] != null && _activeData[i].Target != null)
                    {
                        _activeData[i].Target.SetActive(false);
                    }
                }

                _activeData.Clear();
            }

            public void ActiveHightlight(Notification n)
            {
                for(int i = 0; i < _data.Length; i++)
                {
                    HighlightData data = _data[i];

                    if (IsValidKey(n, data) && data.Target != null)
                    {
                        data.Target.SetActive(data.Active);
                        _activeData.Add(data);
                        // Runs once for each matching entry, so entries that share a Key each
                        // issue a removal call.
                        NotificationManager.get.RemoveNotification(n, false);
                    }
                }
            }

            /// <summary>
            /// comprueba que la key es valida para ese highlight
            /// </summary>
            private bool IsValidKey(Notification n, HighlightData data)
            {
                // Requires a FeatureUnlocked notification whose text is not blank and equals Key,
                // meaning CompareTo returns 0.
                return n != null && n.notification_queue == NotificationQueueType.FeatureUnlocked && !string.IsNullOrEmpty(n.text) && !string.IsNullOrWhiteSpace(n.text) && data != null && n.text.CompareTo(data.Key) == 0;
            }
        }
}
