/*
 * Implements the array and object nodes of a small JSON tree, plus a static Parse that forwards to
 * JSONNode. Reads of a missing key, or of a missing array index, return a JSONLazyCreator bound to
 * the container instead of null, and array writes outside the range append. Both node types render
 * as compact text or as indented text under a prefix. They also write a binary form: a tag byte, a
 * child count, then each child, with object keys written before their values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();
		public JSONArray ()
		{
		}
		public override JSONNode this [int aIndex] {
			get {
				// An out-of-range read, such as index 5 on a three-item list, gets a lazy creator
				// tied to this array.
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator (this);
				return m_List [aIndex];
			}
			set {
				// Any out-of-range index, negative included, appends: setting [10] on an empty
				// array stores the value at index 0.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add (value);
				else
					m_List [aIndex] = value;
			}
		}
		public override JSONNode this [string aKey] {
			get {
				// Arrays ignore keys: every string read yields a lazy creator and every string
				// write appends.
				return new JSONLazyCreator (this);
			}
			set {
				m_List.Add (value);
			}
		}
		public override int Count {
			get { return m_List.Count; }
		}
		
		public override void Add (string aKey, JSONNode aItem)
		{
			m_List.Add (aItem);
		}
		public override JSONNode Remove (int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List [aIndex];
			m_List.RemoveAt (aIndex);
			return tmp;
		}
		/// <summary>
		/// Returns aNode even when the list did not contain it.
		/// </summary>
		public override JSONNode Remove (JSONNode aNode)
		{
			m_List.Remove (aNode);
			return aNode;
		}
		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}
		public IEnumerator GetEnumerator ()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}
		public override string ToString ()
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List) {
				// The opener "[ " is 2 long, so a comma is added only once an item has been
				// written.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += N.ToString ();
			}
			tmp += " ]";
			return tmp;
		}
		public override string ToString (string aPrefix)
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List) {
				// After the first item the text is longer than 3, so commas go only before later
				// items.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += N.ToString (aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "]";
			return tmp;
		}
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write ((byte)JSONBinaryTag.Array);
			// BinaryWriter writes the count as a 4-byte int, so a reader knows how many children
			// follow.
			aWriter.Write (m_List.Count);
			for (int i = 0; i < m_List.Count; i++) {
				m_List [i].Serialize (aWriter);
			}
		}

	}
	// End of JSONArray
	
	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string,JSONNode> m_Dict = new Dictionary<string, JSONNode> ();

		public JSONClass ()
		{
		}
		public override JSONNode this [string aKey] {
			get {
				// A missing key returns a lazy creator that remembers the key.
				if (m_Dict.ContainsKey (aKey))
					return m_Dict [aKey];
				else
					return new JSONLazyCreator (this, aKey);
			}
			set {
				if (m_Dict.ContainsKey (aKey))
					m_Dict [aKey] = value;
				else
					m_Dict.Add (aKey, value);
			}
		}

		public override JSONNode this [int aIndex] {
			get {
				// Unlike string reads, an out-of-range integer read returns null.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				// ElementAt walks the dictionary's enumeration, so positions follow that order and
				// each lookup costs linear time.
				return m_Dict.ElementAt (aIndex).Value;
			}
			set {
				// Out-of-range integer writes are dropped without error.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt (aIndex).Key;

				m_Dict [key] = value;
			}
		}

		public override int Count {
			get { return m_Dict.Count; }
		}

		public override void Add (string aKey, JSONNode aItem)
		{
			// A null or empty key gets a new GUID string as its key, so such items never overwrite
			// each other.
			if (!string.IsNullOrEmpty (aKey)) {
				if (m_Dict.ContainsKey (aKey))
					m_Dict [aKey] = aItem;
				else
					m_Dict.Add (aKey, aItem);
			} else
				m_Dict.Add (Guid.NewGuid ().ToString (), aItem);
		}

		public override JSONNode Remove (string aKey)
		{
			if (!m_Dict.ContainsKey (aKey))
				return null;
			JSONNode tmp = m_Dict [aKey];
			m_Dict.Remove (aKey);
			return tmp;
		}
		
		public override JSONNode Remove (int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt (aIndex);
			m_Dict.Remove (item.Key);
			return item.Value;
		}

		public override JSONNode Remove (JSONNode aNode)
		{
			try {
				// First throws when no value matches, and the catch turns that into a null result.
				var item = m_Dict.Where (k => k.Value == aNode).First ();
				m_Dict.Remove (item.Key);
				return aNode;
			} catch {
				return null;
			}
		}

		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (KeyValuePair<string,JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}

		/// <summary>
		/// Unlike Childs, this enumerator yields whole KeyValuePair entries, keys included.
		/// </summary>
		public IEnumerator GetEnumerator ()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString ()
		{
			string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict) {
				// The opener "{" is 1 long, so a comma is added only once a pair has been written.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape (N.Key) + "\":" + N.Value.ToString ();
			}
			;
			tmp += "}";
			return tmp;
		}

		public override string ToString (string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict) {
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += "\"" + JSONNode.Escape (N.Key) + "\" : " + N.Value.ToString (aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write ((byte)JSONBinaryTag.Class);
			aWriter.Write (m_Dict.Count);
			// Each key is written as a length-prefixed string before its value.
			foreach (string key in m_Dict.Keys) {
				aWriter.Write (key);
				m_Dict [key].Serialize (aWriter);
			}
		}
	}

	
	// End of JSONClass
	public static class JSON
	{
		public static JSONNode Parse (string aJSON)
		{
			return JSONNode.Parse (aJSON);
		}
	}
}
// End of SimpleJSON
