/*
 * Loads every file in the game scripts folder as an XML script and stores its key/value pairs by
 * script id; InitializeScripts must run before GetId, since bin is null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace UnityEngine
{
    public static class ScriptControl
    {
        static IDictionary<string, ScriptProperty> bin;

        public static ScriptProperty GetId(string id)
        {
            // an unknown id throws KeyNotFoundException
            return bin[id];
        }

        public static void InitializeScripts()
        {
            string gamePath = Variable.GameScriptsFolder;

            string[] files = Directory.GetFiles(gamePath);

            bin = new Dictionary<string, ScriptProperty>();

            foreach (string file in files)
            {
                XmlDocument document = new XmlDocument();
                // external resources are not resolved while loading
                document.XmlResolver = null;

                document.Load(file);

                // expected layout: a script root with an id attribute, an object child, and under
                // it elements with key and value attributes
                XmlElement parent = document["script"];

                string id = parent.Attributes["id"].Value;

                XmlElement objectList = parent["object"];

                int nodeCount = objectList.ChildNodes.Count;

                string[] keys = new string[nodeCount];
                object[] values = new object[nodeCount];

                for (int i = 0; i < nodeCount; i++)
                {
                    // each child is cast to XmlElement, so a comment or other non-element node
                    // here throws
                    XmlElement node = (XmlElement)objectList.ChildNodes[i];

                    keys[i] = node.Attributes["key"].Value;
                    // values are kept as the attribute strings
                    values[i] = node.Attributes["value"].Value;
                }

                // a repeated id across files makes Add throw and stops loading the remaining files
                bin.Add(id, new ScriptProperty(id, keys, values));
            }
        }

        public class ScriptProperty
        {
            IDictionary<string, object> property;

            public readonly string id;

            public ScriptProperty(string id, string[] keys, object[] values)
            {
                this.id = id;

                property = new Dictionary<string, object>();

                // a duplicate key within one script throws here
                for (int i = 0; i < keys.Length; i++)
                    property.Add(keys[i], values[i]);
            }

            public object this[string key]
            {
                get
                {
                    // a missing key throws KeyNotFoundException
                    return property[key];
                }
            }
        }
    }
}
