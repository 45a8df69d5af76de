/*
 * Holds string key/value request fields for network commands, plus a userObj handed back to
 * callbacks. Fields can be added only when absent, changed only when present, upserted or removed.
 * They can then be emitted as debug text, as a key=value string joined by & or as a Unity WWWForm.
 * Dictionary enumeration order is not guaranteed, so emitted pairs may not follow insertion order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace NetworkUtils
{
    public class NetworkArgument
    {
        // Fields.
        private Dictionary<string, string> m_fields = new Dictionary<string, string>();

        // The user object that passed to the callback functions.
        public System.Object userObj;

        public bool isEmpty
        {
            get
            {
                return (m_fields.Count <= 0);
            }
        }

        public bool HasKey(string key)
        {
            if (m_fields.ContainsKey(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing key and a key stored with an empty value both return an empty string, so use
        /// HasKey to tell them apart.
        /// </summary>
        public string GetValue(string key)
        {
            if (HasKey(key))
                return m_fields[key];

            return string.Empty;
        }
        
        /// <summary>
        /// Produces debug text: the count, then each "key : value" pair. No separator follows the
        /// count.
        /// </summary>
        public string convertToString()
        {
            string resultStr = "m_fieldsCount: " + m_fields.Count;
            foreach(var pair in m_fields)
            {
                resultStr += (pair.Key + " : " + pair.Value + "    ");
            }

            return resultStr;
        }

        /// <summary>
        /// Values are joined without escaping. For example, user_id=2007 and token=DUMMY build
        /// "user_id=2007&amp;token=DUMMY&amp;", and the trailing &amp; is then dropped.
        /// </summary>
        public string convertToStringWithoutNewLine()
        {
            string resultStr = string.Empty;
            
            foreach (var pair in m_fields)
            {
                resultStr += (pair.Key + "=" + pair.Value + "&");
            }

            // With no fields the string is empty, and returning here keeps Remove from being
            // called with index -1.
            if (resultStr.Length == 0)
                return resultStr;

            // Remove last character '&'
            return resultStr.Remove(resultStr.Length - 1);
        }

        public WWWForm toWWWForm()
        {
            WWWForm wwwForm = new WWWForm();
            foreach (var pair in m_fields)
            {
                wwwForm.AddField(pair.Key, pair.Value);
            }

            return wwwForm;
        }

        /// <summary>
        /// An existing key is left unchanged without any message; use addOrSetField to overwrite
        /// it.
        /// </summary>
        public void addField(string key, string val)
        {
            if (!m_fields.ContainsKey(key))
                m_fields[key] = val;
        }

        /// <summary>
        /// Only keys already present are updated. An absent key is logged as an error and is not
        /// added.
        /// </summary>
        public void modifyField(string key, string val)
        {
            if (m_fields.ContainsKey(key))
                m_fields[key] = val;
            else
                Utility.DebugLogError ("===> modifyField key: " + key);
        }

        /// <summary>
        /// Upsert: this call always leaves key mapped to val.
        /// </summary>
        public void addOrSetField(string key, string val)
        {
            if (m_fields.ContainsKey(key))
                m_fields[key] = val;
            else
                m_fields.Add(key, val);
        }

        public void removeField(string key)
        {
            if (m_fields.ContainsKey(key))
                m_fields.Remove(key);
        }

        /// <summary>
        /// The clone gets its own dictionary, so later field edits on either copy stay separate.
        /// userObj is not copied and stays null in the clone.
        /// </summary>
        public NetworkArgument clone()
        {
            NetworkArgument arg = new NetworkArgument();
            foreach(var pair in m_fields)
            {
                arg.m_fields[pair.Key] = pair.Value;
            }

            return arg;
        }

    }
}
