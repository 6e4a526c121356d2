/*
 * Routes Unity's Awake, Start and Update to virtual hooks that scene subclasses override. It also
 * keeps one static table of named events, so code can subscribe, unsubscribe and fire by name
 * without holding references. Destroying any Scene empties that table.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class Scene : MonoBehaviour
{
	#region Variable

	/// <summary>
	/// Shared by all instances; an event exists only after its first StartListening.
	/// </summary>
	private static Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

	protected string loadSceneName;

	#endregion

	#region Scene

	private void Awake()
	{
		InitScene();
	}

	private void Start()
	{
		StartScene();
	}

	private void Update()
	{
		UpdateScene();
	}

	private void OnDestroy()
	{
		// The scene is unloaded: its listeners must not be called from the next one
		eventDictionary.Clear();
	}

	protected virtual void InitScene()
	{
	}

	protected virtual void StartScene()
	{
	}

	protected virtual void UpdateScene()
	{
	}

	/// <summary>
	/// A subclass sets loadSceneName before calling this.
	/// </summary>
	protected void LoadScene()
	{
		Application.LoadLevel(loadSceneName);
	}

	#endregion

	#region Event

	public static void StartListening(string eventName, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		if (!eventDictionary.TryGetValue(eventName, out thisEvent))
		{
			thisEvent = new UnityEvent();
			eventDictionary.Add(eventName, thisEvent);
		}
		thisEvent.AddListener(listener);
	}

	public static void StopListening(string eventName, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		if (eventDictionary.TryGetValue(eventName, out thisEvent))
		{
			thisEvent.RemoveListener(listener);
		}
	}

	public static void TriggerEvent(string eventName)
	{
		UnityEvent thisEvent = null;
		// A name with no entry fires nothing, and StopListening ignores it in the same way.
		if (eventDictionary.TryGetValue(eventName, out thisEvent))
		{
			thisEvent.Invoke();
		}
	}

	#endregion
}
