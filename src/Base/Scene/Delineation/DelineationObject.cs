/*
 * Plain data classes that XmlSerializer maps to and from XML. Each list marked
 * XmlArrayItem("item") is written as an element named after the field, holding one item element
 * per string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Base.Scene.Delineation {
	[Serializable]
	public class ToObject {
		public string name;
		[XmlArrayItem("item")] public List<string> toAction;
	}

	[Serializable]
	public class DelineationObject {
		public string name;
		public string name2;
		public string name3;
		public string name4;
		[XmlArrayItem("item")] public List<string> toWatch;
		[XmlArrayItem("item")] public List<string> toSpeak;
		[XmlArrayItem("item")] public List<string> toUse;
		[XmlArrayItem("item")] public List<string> toTake;
		[XmlArrayItem("item")] public List<string> toWalk;
		[XmlArrayItem("item")] public List<string> toGive;
		[XmlArrayItem("item")] public List<string> defaultScenarios;
		[XmlArrayItem("item")] public List<string> toVasly;
		/// <summary>
		/// This list has no XmlArrayItem attribute, so its entries use the serializer's default
		/// element name for ToObject.
		/// </summary>
		public List<ToObject> toObjects;
	}
}
