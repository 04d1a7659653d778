/*
 * Routes incoming backend socket messages to handlers by their cmd field; a message arrives either
 * as one JSON object or as a JSON array of messages. At construction it instantiates every
 * concrete subclass of BackendResponse in the executing assembly and keys each by its Command.
 * Parse pulls cmd and requestId out by plain string search rather than full JSON parsing. AddCmd
 * then drops Baccarat messages while the player can't play and raises onPong for pong. Any other
 * message goes to the matching handler and to ServerApi.OnReceive, with the request id turned into
 * a Guid.
 */
using Newtonsoft.Json;
using Server;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace nModule.nBackend
{
    public class BackendParser
    {
        private Dictionary<string, BackendResponse> parsers;

        /// <summary>
        /// The executing assembly's types are read once per parser instance and scanned by
        /// GetSubclassListThroughHierarchy.
        /// </summary>
        private readonly Type[] _allTypes = Assembly.GetExecutingAssembly().GetTypes();

        private bool trace;
        [Serializable] public class Cmds
        {
            public string[] data;
        }
        [Serializable] public class Err
        {
            public string text;
        }

        public delegate void OnPong();

        /// <summary>
        /// Starts with an empty delegate, so onPong() can be invoked without a null check even when
        /// nobody subscribes.
        /// </summary>
        public event OnPong onPong = delegate
        {
        };

        public BackendParser(bool trace)
        {
            this.trace = trace;
            this.parsers = new Dictionary<string, BackendResponse>();
            List<Type> subcls = GetSubclassListThroughHierarchy<BackendResponse>(false);
            foreach (Type t in subcls)
            {
                BackendResponse resp = (BackendResponse)Activator.CreateInstance(t);
                // Command must be unique across handlers; on a duplicate, Dictionary.Add throws
                // and construction fails.
                this.parsers.Add(resp.Command, resp);
            }
        }

        public void Parse(string data)
        {
            // Only the first character decides the shape; an empty string makes data[0] throw.
            bool array = data[0] == '[';
            if (array)
            {
                // JsonUtility can't read a top-level array, so the array is wrapped into an object
                // whose data field matches Cmds, and each element becomes one message string.
                string[] messages = JsonUtility.FromJson<Cmds>("{\"data\": " + data + "}").data;
                foreach (string message in messages)
                {
                    // Messages without a readable cmd are skipped after GetCmd logs a warning.
                    string cmd = GetCmd(message);

                    if (cmd != null)
                    {
                        AddCmd(GetRequestId(message), cmd, message);
                    }
                }
            }
            else
            {
                string cmd = GetCmd(data);

                if (cmd != null)
                {
                    AddCmd(GetRequestId(data), cmd, data);
                }
            }
        }

        private string GetRequestId(string json)
        {
            // Returns an empty string when the key is absent everywhere. It returns null when the
            // key appears in another form, e.g. "requestId":5 or with a space after the colon, or
            // when the value has no closing quote.
            if (!json.Contains("requestId")) { return string.Empty; }

            int id_beg = json.IndexOf("\"requestId\":\"");
            if (id_beg != -1)
            {
                // 13 is the length of "requestId":" (quote, nine letters, quote, colon, quote), so
                // id_beg lands on the first character of the value.
                id_beg += 13;
                int id_end = json.IndexOf('"', id_beg);
                if (id_end != -1)
                {
                    return json.Substring(id_beg, id_end - id_beg);
                }
                else
                    Debug.LogWarning("Can't parse requestID in response: " + json);
                return null;
            }
            return null;
        }

        private string GetCmd(string json)
        {
            int cmd_beg = json.IndexOf("\"cmd\":\"");
            if (cmd_beg != -1)
            {
                // 7 is the length of "cmd":" (quote, three letters, quote, colon, quote), so
                // cmd_beg lands on the value's first character.
                cmd_beg += 7;
                int cmd_end = json.IndexOf('"', cmd_beg);
                if (cmd_end != -1)
                {
                    return json.Substring(cmd_beg, cmd_end - cmd_beg);
                }
                else
                    Debug.LogWarning("Can't parse cmd in response: " + json);
                return null;
            }
            else
                Debug.LogWarning("No cmd in response: " + json);
            return null;
        }

        private void AddCmd(string requestId, string cmd, string json)
        {
            // The null checks mean a missing Stats or RoomBaccarat counts as not allowed to play.
            bool isPlayerCanPlay = Game.Stats != null && Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.IsPlayerCanPlay;
            // While play isn't allowed, any cmd containing "Baccarat." is dropped, except start,
            // stats and gameStats.
            if (!isPlayerCanPlay && cmd.Contains("Baccarat.") && cmd != "Baccarat.start" && cmd != "Baccarat.stats" && cmd != "Baccarat.gameStats")
                return;
            if (cmd == "pong")
            {
                onPong();
            }
            else if (cmd == "error")
            {
                Err err = JsonUtility.FromJson<Err>(json);
                Debug.LogFormat("RECV ERROR: '{0}','{1}' - {2}", requestId, cmd, err.text);
                // A request id that is empty, null or no GUID becomes Guid.Empty.
                ServerApi.OnReceive(GetGuid(requestId, json), cmd, json);
            }
            else
            {
                BackendResponse br;

                bool traceJson;
                bool isServerApi = false;

                // A matching handler processes the message first; ServerApi.OnReceive gets it
                // afterward in both branches.
                if (parsers.TryGetValue(cmd, out br))
                {
                    traceJson = true;

                    if (trace)
                    {
                        // Announcement.list payloads are replaced by a placeholder in the log
                        // instead of being printed.
                        Debug.Log("RECV: <color=lime>" + cmd + "</color> - " + ((cmd == "Announcement.list") ? "DATA is STRIPPED" : json));
                    }

                    br.Process(json);
                }
                else
                {
                    traceJson = false;
                }

                if (trace)
                {
                    Debug.LogFormat("RECV SOCKET API: '{0}','{1}' - {2}", requestId, cmd, json);
                }

                isServerApi = ServerApi.OnReceive(GetGuid(requestId, json), cmd, json);

                // The warning appears only when neither a registered handler nor ServerApi claimed
                // the cmd.
                if (!traceJson && !isServerApi)
                {
                    Debug.LogWarningFormat("UNKNOWN RESPONSE: requestId='{0}' cmd='{1}'", requestId, cmd);
                }
            }
        }

        private Guid GetGuid(string requestId, string json)
        {
            Guid resultGuid = Guid.Empty;
            try
            {
                // Only 36-character ids containing a hyphen are tried, the hyphenated 8-4-4-4-12
                // Guid layout. Such an id with non-hex characters makes the constructor throw; the
                // catch logs it and Guid.Empty is returned.
                if (!string.IsNullOrEmpty(requestId) && requestId.Length == 36 && requestId.Contains("-"))
                {
                    resultGuid = new Guid(requestId);
                }
            }
            catch
            {
                Debug.LogErrorFormat("UNKNOWN REQUESTID: '{0}' in json: '{1}'", requestId, json);
            }
            return resultGuid;
        }

        /// <summary>Gets subclasses of type T.</summary>
        /// <param name="inclusiveAbstract">
        /// If true then abstract subclasses will also be listed, if false then
        /// only concrete subclasses are listed.
        /// </param>
        /// <returns>A List of Types.</returns>
        public List<Type> GetSubclassListThroughHierarchy<T>(bool inclusiveAbstract = true)
        {
            return GetSubclassListThroughHierarchy(typeof(T), inclusiveAbstract);
        }

        /// <summary>Gets subclasses of type type.</summary>
        /// <returns>A List of Types.</returns>
        public List<Type> GetSubclassListThroughHierarchy(Type type, bool inclusiveAbstract = true)
        {
            if (type == null)
            {
                throw new Exception("Type is null");
            }

            // Initialise
            List<Type> subclasses = new List<Type>();

            for (int i = 0; i < _allTypes.Length; ++i)
            {
                // With inclusiveAbstract false, abstract types are filtered out before the
                // hierarchy check, so the constructor never passes them to Activator.
                if (inclusiveAbstract || !_allTypes[i].IsAbstract)
                {
                    if (IsSubclass(type, _allTypes[i]))
                    {
                        subclasses.Add(_allTypes[i]);
                    }
                }
            }

            return subclasses;
        }

        public bool IsSubclass(Type baseType, Type subclassType)
        {
            if (baseType == null)
            {
                throw new ArgumentNullException("baseType");
            }

            if (subclassType == null)
            {
                throw new ArgumentNullException("subclassType");
            }

            // The walk starts at the direct base, so a type never counts as its own subclass. Only
            // BaseType links are followed, so implementing an interface does not count.
            Type currType = subclassType.BaseType;
            while (currType != null)
            {
                if (currType == baseType)
                {
                    return true;
                }

                currType = currType.BaseType;
            }

            return false;
        }
    }
}
