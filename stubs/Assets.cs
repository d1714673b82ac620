// Stands in for the Unity engine: rendering and asset types, attributes, events, UI and
// TextMeshPro text, and the Jobs and Collections types that the game declares.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Each copy of a renderer gets its own material, as Renderer.material does.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();

        internal override void OnCopied() => material = new Material { color = material.color };
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);

        internal override void OnCopied() => triggers.Clear();
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        /// <summary>A copy whose listeners on objects of a copied tree call the copies instead.</summary>
        internal UnityEvent Remapped(Dictionary<object, object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in listeners)
            {
                object target = Object.Lookup(call.Target, map);
                copy.listeners.Add(target == call.Target ? call
                    : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text { get; set; } = "";
        public UnityEngine.Color color { get; set; } = UnityEngine.Color.white;
    }
}

namespace Unity.Jobs
{
    public struct JobHandle { }
}

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct { }
}
