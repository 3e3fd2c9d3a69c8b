/*
 * Tracks named values against their starting values so that only the edited ones are reported or
 * rolled back. Each key has an initial entry and a current entry. AddValue sets both, while
 * SetValue changes only the current one and adds the key as initial if it is new.
 * GetRevisableValues lists the keys whose current value differs by object.Equals. ResetValues
 * either copies initial values back into the current ones or clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MelroTia.UI
{
    public class UIRevisable
    {

        private readonly Dictionary<string, object> InitialValues = new Dictionary<string, object>();
        private readonly Dictionary<string, object> CurrentValues = new Dictionary<string, object>();

        public UIRevisable() { }

        public UIRevisable(KeyValuePair<string, object> item)
        {
            // Dictionary.Add throws on a duplicate key, so the constructors reject repeated keys,
            // while AddValue and SetValue overwrite them.
            InitialValues.Add(item.Key, item.Value);
            CurrentValues.Add(item.Key, item.Value);
        }

        public UIRevisable(IEnumerable<KeyValuePair<string, object>> values)
        {
            if (values != null) {
                foreach(var item in values) {
                    InitialValues.Add(item.Key, item.Value);
                    CurrentValues.Add(item.Key, item.Value);
                }
            }
        }

        private void RegisterValue(Dictionary<string, object> dic, string key, object value)
        {
            if (dic.ContainsKey(key)) {
                dic[key] = value;
            } else {
                dic.Add(key, value);
            }
        }

        public T GetCurrentValue<T>(string key, T defaultValue = default(T))
        {
            if (CurrentValues.ContainsKey(key))
                return (T)CurrentValues[key];

            return defaultValue;
        }

        public T GetInitialValue<T>(string key, T defaultValue = default(T))
        {
            if (InitialValues.ContainsKey(key))
                return (T)InitialValues[key];

            return defaultValue;
        }

        
        public List<KeyValuePair<string, object>> GetRevisableValues()
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            
            foreach (var item in InitialValues)
            {
                CurrentValues.TryGetValue(item.Key, out object value);
                // For example, initial volume 5 followed by SetValue volume 7 yields [volume, 7].
                // Setting it back to 5 drops it from the list, because boxed ints compare by
                // value.
                if (!Equals(value, item.Value))
                {
                    values.Add(new KeyValuePair<string, object>(item.Key, value));
                }
            }

            return values;
        }
        
        public void AddValue(KeyValuePair<string, object> item)
        {
            AddValue(item.Key, item.Value);
        }
        
        public void AddValue(string key, object value)
        {
            RegisterValue(InitialValues, key, value);
            RegisterValue(CurrentValues, key, value);
        }

        /// <summary>
        /// Add or Override Value
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (!InitialValues.ContainsKey(key))
                InitialValues.Add(key, value);

            RegisterValue(CurrentValues, key, value);
        }

        public void ResetValues(bool removeValues = false)
        {
            if (removeValues)
            {
                InitialValues.Clear();
                CurrentValues.Clear();
            } 
            else
            {
                foreach (var value in InitialValues)
                {
                    RegisterValue(CurrentValues, value.Key, value.Value);
                }
            }
        }
    }
}
