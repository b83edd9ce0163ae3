/*
 * Provides two XML helpers. A dictionary serializes itself as item/key/value elements through
 * XmlSerializer. Static routines save a string dictionary as Item elements with name and path
 * attributes, and load it back from a file path or a TextAsset.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

[XmlRootAttribute("Dictionary")]
public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable {

	public XmlDictionary() { }

	public XmlSchema GetSchema() {
		return null;
	}

	/// <summary>
	/// Expects each entry as item containing key then value, each wrapping one serialized object;
	/// duplicate keys make Add throw.
	/// </summary>
	public void ReadXml(XmlReader reader) {
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

		// An empty wrapper is consumed by Read and yields no entries.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();

		if (wasEmpty) {		
			return;
		}

		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.ReadStartElement("item");

			reader.ReadStartElement("key");
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();

			reader.ReadStartElement("value");
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();

			this.Add(key, value);

			reader.ReadEndElement();
			// Skips whitespace so the loop condition sees the next item or the wrapper's end tag.
			reader.MoveToContent();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Writes only the item elements; the enclosing element comes from the caller's serializer.
	/// </summary>
	public void WriteXml(XmlWriter writer) {
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

		foreach (TKey key in this.Keys) {
			writer.WriteStartElement("item");

			writer.WriteStartElement("key");
			keySerializer.Serialize(writer, key);
			writer.WriteEndElement();

			writer.WriteStartElement("value");
			TValue value = this[key];
			valueSerializer.Serialize(writer, value);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
	}
}

public class XmlTool : Object {
	public static void DictionaryToXML(Dictionary<string, string> dict, string fileName, string filePath) {
		if (dict == null) return;
		if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(filePath)) return;
		bool isAdd = false;

		// The target is filePath/fileName.xml; a missing file gets a new root named fileName, so
		// fileName must be a valid XML name.
		string xmlFilePath = filePath + "/" + fileName + ".xml";
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		XmlNode xmlNode = null;
		XmlElement newElement = null;

		#region Judge if this xml file exist
		if (!File.Exists(xmlFilePath)) {
			xmlNode = xmlDoc.CreateElement(fileName);
			isAdd = false;
		} else {
			// An existing file keeps its root element but loses all its attributes and children,
			// so the dictionary replaces the old contents.
			xmlDoc.Load(xmlFilePath);
			xmlNode = xmlDoc.DocumentElement;
			xmlNode.Attributes.RemoveAll();
			xmlNode.RemoveAll();
			isAdd = true;
		}
		#endregion

		#region Add element to xml file
		foreach (KeyValuePair<string, string> entry in dict) {
			newElement = xmlDoc.CreateElement("Item");
			newElement.SetAttribute("name", entry.Key);
			newElement.SetAttribute("path", entry.Value);

			xmlNode.AppendChild(newElement);
		}

		// Only a newly created root still needs attaching to the document.
		if (!isAdd) xmlDoc.AppendChild(xmlNode);

		XmlAttribute attribute = xmlDoc.CreateAttribute("count");
		attribute.Value = dict.Count.ToString();
		xmlNode.Attributes.Append(attribute);

		XmlTextWriter xmlWriter = new XmlTextWriter(xmlFilePath, null);
		xmlWriter.Formatting = Formatting.Indented;
		xmlDoc.Save(xmlWriter);
		xmlWriter.Close();
		#endregion
	}

	public static Dictionary<string, string> XMLToDictionary(string xmlFilePath) {
		Dictionary<string, string> dict = new Dictionary<string, string>();

		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver stops the document from fetching external resources such as DTDs.
		xmlDoc.XmlResolver = null;
		if (File.Exists(xmlFilePath)) {
			xmlDoc.Load(xmlFilePath);

			// Item elements are gathered at any depth; each needs name and path attributes, and a
			// repeated name makes Add throw.
			XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("Item");
			foreach (XmlNode node in xmlNodeList) {
				string name = node.Attributes["name"].Value;
				string path = node.Attributes["path"].Value;

				dict.Add(name, path);
			}
		} else {
			// A missing file is logged and an empty dictionary returned.
			Debug.LogError("No file to read");
		}

		return dict;
	}

	public static Dictionary<string, string> XMLToDictionary(TextAsset xmlTextAsset) {
		Dictionary<string, string> dict = new Dictionary<string, string>();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		// Uses the same parsing as the path overload, taking the XML from the asset's text.
		xmlDoc.LoadXml(xmlTextAsset.text);
			XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("Item");
			foreach (XmlNode node in xmlNodeList) {
				string name = node.Attributes["name"].Value;
				string path = node.Attributes["path"].Value;

				dict.Add(name, path);
			}
		return dict;
	}
}
