// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value; } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (var call in calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
		Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	public class BaseEventData { }

	// Host.Pointer(type) invokes the entries of that type (there is no event system or raycast here).
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates;
		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	// Nothing is sent or logged.
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.Ok; }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
	}

	public enum LoadSceneMode { Single, Additive }

	// The scenes are the builders registered with Host.RegisterScene; a load is carried out at the end of the frame.
	// sceneLoaded is raised once the new scene's objects are awake, before their Start.
	public static class SceneManager
	{
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void Loaded(string name) { if (sceneLoaded != null) sceneLoaded(new Scene { sceneName = name }, LoadSceneMode.Single); }
		internal static void Reset() { sceneLoaded = null; }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { sceneName = Engine.sceneName }; }
	}
}
