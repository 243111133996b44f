// Stand-in for the Unity engine: the UI components and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        // A listener that throws is reported and the others still run.
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        // A copied object's event calls the copies of the scripts it called.
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (UnityAction call in listeners)
            {
                copy.listeners.Add(call.Target is Object o && map.TryGetValue(o, out Object mapped)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method)
                    : call);
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    // Its text is shown by its Text child.
    public class InputField : MonoBehaviour
    {
        public Text textComponent;

        public string text
        {
            get => textComponent.text;
            set => textComponent.text = value;
        }
    }
}
