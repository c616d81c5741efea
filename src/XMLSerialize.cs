/*
 * Wraps XmlSerializer in static helpers. Save writes an object to a file in the given encoding.
 * Load reads a UTF-8 file. LoadResources is a coroutine that fetches a TextAsset through
 * AssetBundleManager and deserializes its text. Both readers set XmlResolver to null, so external
 * resources referenced by the XML are not resolved. A coroutine cannot return a value, so
 * LoadResources hands its result back in tObject[0].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;

public class XMLSerialize
	{
		public XMLSerialize ()
		{
		}
		
		public static void Save(string tFileName , Type tType , object obj , Encoding encoding )
		{
			XmlSerializer serializer = new XmlSerializer(tType);
			// The second argument, false, overwrites any existing file instead of appending to it.
			StreamWriter sw = new StreamWriter(tFileName, false, encoding);
			serializer.Serialize(sw, obj);
			sw.Close();
		}

		public static object Load(string tFileName, Type tType )
		{
			XmlSerializer serializer = new XmlSerializer(tType);
			// UTF8Encoding(false) is the fallback encoding. StreamReader still detects a byte
			// order mark if the file has one.
			StreamReader sr = new StreamReader(tFileName,new System.Text.UTF8Encoding(false));
			XmlReaderSettings tSettings = new XmlReaderSettings();
			tSettings.XmlResolver = null;
			object tData = serializer.Deserialize(XmlReader.Create(sr, tSettings));
			sr.Close();

			return tData;

		}


		public static IEnumerator LoadResources(string tName, Type tType, object[] tObject )
		{
			TextAsset[]	tTextAsset = new TextAsset[ 1];
			yield return Applications.Instance.StartCoroutine(AssetBundleManager.Load<TextAsset>(tName, tTextAsset, true, false));

			TextAsset tXml = tTextAsset[ 0];

			// A missing asset logs a warning and ends the coroutine without touching tObject, so a
			// new caller array keeps null in its first slot.
			if (tXml == null)
			{
				Debug.LogWarning("Xml Load Error FileName = " + tName);
				yield break;
			}
			
			XmlSerializer	tSerializer = new XmlSerializer(tType);

			StringReader	tStringReader = new StringReader(tXml.text);

			XmlReaderSettings	tSettings = new XmlReaderSettings();
			tSettings.XmlResolver = null;

			var tData = tSerializer.Deserialize(XmlReader.Create(tStringReader, tSettings));
			tStringReader.Close();
			// The result is dropped when no array, or an empty array, was passed.
			if (tObject != null && tObject.Length > 0)
			{
				tObject[ 0] = tData;
			}

		}
	}
