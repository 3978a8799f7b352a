/*
 * Passes pointer click, down, up and exit events on a UI object to delegate fields. Each delegate
 * is called with that object and skipped while unset. Get fetches the listener through
 * GetOrAddComponent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the pointer events of a UI object to delegates, each called with that object.
/// </summary>
public class EventTriggerListener : EventTrigger
{
    /// <summary>
    /// Assigning a handler with = replaces any earlier one on the same listener; += keeps both.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onExit;

    public static EventTriggerListener Get(GameObject go)
    {
        return go.GetOrAddComponent<EventTriggerListener>();
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }
}
