// Stand-in for Unity's UI (UnityEngine.UI's Dropdown) and event system (UnityEngine.EventSystems'
// EventTrigger), as far as this game's scripts use them; the host picks values and sends presses.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : MonoBehaviour
    {
        public class DropdownEvent
        {
            List<Action<int>> listeners = new List<Action<int>>();

            public void AddListener(Action<int> call)
            {
                listeners.Add(call);
            }

            internal void Invoke(int value)
            {
                foreach (var call in listeners.ToArray())
                {
                    call(value);
                }
            }
        }

        int chosen;
        public List<string> options = new List<string>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>
        /// Clamped to the options; a change, where there are options, calls the listeners.
        /// </summary>
        public int value
        {
            get { return chosen; }
            set
            {
                int clamped = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (options.Count == 0 || clamped == chosen)
                {
                    return;
                }
                chosen = clamped;
                onValueChanged.Invoke(chosen);
            }
        }

        public void AddOptions(List<string> newOptions)
        {
            options.AddRange(newOptions);
        }

        public void RefreshShownValue()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
