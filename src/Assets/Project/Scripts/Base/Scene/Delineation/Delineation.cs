/*
 * Reads location descriptions from XML text assets under Resources into two sets: a shared one
 * (LoadList) and the current location's own (Load), both parsed by one lazily built static
 * XmlSerializer. The getters answer only from the location's set. SetDefault searches the
 * location's set first and the shared one second, matching an entry by any of its four names, and
 * copies that entry's scenario lists into a SceneObjectActions. Both sets start empty, so every
 * method works before any load.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Project.Scripts.Base.Scenario;
using Assets.Project.Scripts.Base.Scene.Dialog;
using Base.Scene.Delineation;

namespace Assets.Project.Scripts.Base.Scene.Delineation
{
    /// <summary>
    /// Описание локации: объекты и их сценарии, диалоги, сценарии начала и конца
    /// (Resources/AllLocations.xml - общее для всех локаций, Resources/LocationX.xml - своё у локации)
    /// </summary>
    public class Delineation
    {
        /// <summary>
        /// Built on the first Read that finds a resource, then reused by every instance because it
        /// serves only the one type.
        /// </summary>
        private static XmlSerializer serializer = null;

        private DelineationObjects allLocations = new DelineationObjects();
        private DelineationObjects location = new DelineationObjects();

        /// <summary>
        /// Load the entries shared by all locations
        /// </summary>
        public void LoadList(string name)
        {
            // The shared set is replaced even when the resource is missing, so a wrong name clears
            // the entries loaded earlier.
            allLocations = Read(name);
        }

        /// <summary>
        /// Load the location's own file; a missing file leaves it empty
        /// </summary>
        public void Load(string locationName)
        {
            location = Read(locationName);
        }

        private static DelineationObjects Read(string name)
        {
            // The name is a path inside a Resources folder, without extension; an asset that is
            // not a TextAsset comes back as null through the as cast.
            TextAsset text = Resources.Load(name, typeof(TextAsset)) as TextAsset;
            if (null == text)
            {
                return new DelineationObjects();
            }
            if (null == serializer)
            {
                serializer = new XmlSerializer(typeof(DelineationObjects));
            }
            using (StringReader reader = new StringReader(text.text))
            {
                // Malformed XML makes Deserialize throw InvalidOperationException, which is not
                // caught here.
                return (DelineationObjects)serializer.Deserialize(reader);
            }
        }

        public string GetDefaultScenario()
        {
            return location.DefaultScenario;
        }

        public List<string> GetListStartScenarios()
        {
            return location.StartScenario;
        }

        public string GetEndScenario()
        {
            return location.EndScenario;
        }

        public List<DialogItem> GetDialogs()
        {
            return location.DialogItems;
        }

        /// <summary>
        /// Fill the object's actions from its entry (by name, or name2..name4): the location's list first, then the shared list
        /// </summary>
        public void SetDefault(SceneObjectActions actions, string objectName)
        {
            // A location entry overrides a shared entry with the same name: an object listed in
            // both files gets the location's scenarios.
            DelineationObject entry = Find(location, objectName);
            if (null == entry)
            {
                entry = Find(allLocations, objectName);
            }
            if (null == entry)
            {
                // With no entry in either set, the actions keep whatever they held before.
                return;
            }
            actions.Set(Action.toWatch, entry.toWatch);
            actions.Set(Action.toSpeak, entry.toSpeak);
            actions.Set(Action.toUse, entry.toUse);
            actions.Set(Action.toTake, entry.toTake);
            actions.Set(Action.toWalk, entry.toWalk);
            actions.Set(Action.toGive, entry.toGive);
            actions.Set(Action.toVich, entry.toVasly);
            actions.Set(Action.defaultScenarios, entry.defaultScenarios);
            actions.toObjectString = entry.toObjects;
        }

        private static DelineationObject Find(DelineationObjects list, string objectName)
        {
            if (null == list.objects)
            {
                return null;
            }
            foreach (DelineationObject entry in list.objects)
            {
                // The comparison is ordinal and case-sensitive, and the first matching entry in
                // file order wins.
                if (objectName == entry.name || objectName == entry.name2 || objectName == entry.name3 || objectName == entry.name4)
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
