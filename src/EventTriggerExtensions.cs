/*
 * Helpers to hook callbacks onto an object's EventTrigger: fetch the trigger or add one, then
 * append one entry per listener, so repeated calls for the same event type add separate entries
 * that all fire.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class EventTriggerExtensions {

	//The object's EventTrigger, added when it has none
	public static EventTrigger GetEventTrigger(this GameObject gameObject) {
		EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
		if (trigger == null) {
			trigger = gameObject.AddComponent<EventTrigger>();
		}
		return trigger;
	}

	public static void AddEventListener(this EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> callback) {
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(callback);
		trigger.triggers.Add(entry);
	}
}
