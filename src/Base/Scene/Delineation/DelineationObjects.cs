/*
 * Maps a scene to XML under a Root element: default, end and start scenario names, the scene's
 * objects and its dialogs, for reading and writing with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Project.Scripts.Base.Scene.Dialog;

namespace Base.Scene.Delineation
{
		[XmlRoot("Root")]
    [Serializable]
		public class DelineationObjects  
		{
				[XmlElement("DefaultScenario")]
				public string DefaultScenario;
				[XmlElement("EndScenario")]
				public string EndScenario;
				/// <summary>
				/// Each start scenario name is written as an item element inside StartScenario.
				/// </summary>
				[XmlArray("StartScenario")]
				[XmlArrayItem("item")]
				public List<string> StartScenario;
				[XmlArray("ObjectsScene")]
				public List<DelineationObject> objects;
				[XmlArray("Dialogs")]
				public List<DialogItem> DialogItems;
		}		
}
