// Stands in for the Unity engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>A destroyed object converts to false and compares equal to null.</summary>
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !a, bGone = !b;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, (position, rotation));

        /// <summary>Marks the object for removal at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.Destroy(obj);
        }

        static Object Clone(Object original, (Vector3 position, Quaternion rotation)? place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            if (place.HasValue)
            {
                copy.transform._localPosition = place.Value.position;
                copy.transform._localRotation = place.Value.rotation;
            }
            foreach (object clone in map.Values)
            {
                if (clone is Component c && !(clone is Transform)) Remap(c, map);
            }
            copy.transform.Recompute();
            Host.Join(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source, map);
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform._parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] ReferenceFields(Type type)
        {
            if (referenceFields.TryGetValue(type, out FieldInfo[] found)) return found;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    Type element = ft.IsArray ? ft.GetElementType()
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : ft;
                    if (typeof(Object).IsAssignableFrom(element) || typeof(Events.UnityEvent).IsAssignableFrom(ft))
                        fields.Add(f);
                }
            }
            return referenceFields[type] = fields.ToArray();
        }

        /// <summary>
        /// Points every field that refers into the original tree at its copy, and gives arrays, lists
        /// and events their own copies.
        /// </summary>
        static void Remap(Component c, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in ReferenceFields(c.GetType()))
            {
                object value = f.GetValue(c);
                switch (value)
                {
                    case null:
                        break;
                    case Array array:
                        var newArray = (Array)array.Clone();
                        for (int i = 0; i < newArray.Length; i++) newArray.SetValue(Lookup(newArray.GetValue(i), map), i);
                        f.SetValue(c, newArray);
                        break;
                    case IList list:
                        var newList = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) newList.Add(Lookup(item, map));
                        f.SetValue(c, newList);
                        break;
                    case Events.UnityEvent e:
                        f.SetValue(c, e.Remapped(map));
                        break;
                    default:
                        f.SetValue(c, Lookup(value, map));
                        break;
                }
            }
        }

        internal static object Lookup(object value, Dictionary<object, object> map) =>
            value != null && map.TryGetValue(value, out object copy) ? copy : value;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal List<Collider> colliders;
        internal bool inScene = true;
        bool active = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is accepted here, while Unity logs an error for a layer outside 0..31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.Created(this);
        }

        /// <summary>A copy of source's own state and components, outside any hierarchy.</summary>
        internal GameObject(GameObject source, Dictionary<object, object> map)
        {
            name = source.name;
            active = source.active;
            layer = source.layer;
            map[source] = this;
            foreach (Component c in source.components)
            {
                Component copy;
                if (c is Transform t)
                {
                    transform = new Transform
                    {
                        _localPosition = t._localPosition, _localRotation = t._localRotation, localScale = t.localScale
                    };
                    copy = transform;
                }
                else
                {
                    // The shallow copy carries over every field, private and non-serialized ones
                    // included, whereas Unity's Instantiate copies only serialized fields and
                    // leaves the rest at their defaults.
                    copy = (Component)c.ShallowCopy();
                    copy.OnCopied();
                }
                copy.gameObject = this;
                components.Add(copy);
                map[c] = copy;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (inScene) Host.Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        /// <summary>This object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, true, activeInHierarchy);
            return found.Count > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, false, activeInHierarchy);
            return found.ToArray();
        }

        static bool Collect<T>(GameObject g, List<T> found, bool first, bool descend)
        {
            foreach (Component c in g.components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (first) return true;
                }
            }
            if (!descend) return false;
            foreach (Transform child in g.transform.children)
                if (child.gameObject.active && Collect(child.gameObject, found, first, true)) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
            {
                // Inactive GameObjects are searched here too, while Unity's overload without
                // includeInactive skips inactive GameObjects.
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (value)
            {
                active = true;
                if (activeInHierarchy) Host.Activated(this);
            }
            else
            {
                bool wasActive = activeInHierarchy;
                active = false;
                if (wasActive) Host.Deactivated(this);
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children)
                foreach (GameObject g in child.gameObject.Tree())
                    yield return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>Clears engine state that a copy must not share with its original.</summary>
        internal virtual void OnCopied() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property in this stub; in Unity, changing enabled on an active object calls
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal override void OnCopied() => awoken = false;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    /// <summary>
    /// Keeps world position and rotation stored; a change to a transform updates its children.
    /// Scale only shows and stays out of positions.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition, _position;
        internal Quaternion _localRotation = Quaternion.identity, _rotation = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            _localPosition = ToLocal(_position);
            _localRotation = p == null ? _rotation : p._rotation.Inverse() * _rotation;
        }

        Vector3 ToLocal(Vector3 world) => _parent == null ? world : _parent._rotation.Inverse() * (world - _parent._position);

        public Vector3 position
        {
            get => _position;
            set { _localPosition = ToLocal(value); Recompute(); }
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set { _localPosition = value; Recompute(); }
        }

        public Quaternion rotation
        {
            get => _rotation;
            set { _localRotation = _parent == null ? value : _parent._rotation.Inverse() * value; Recompute(); }
        }

        public Vector3 eulerAngles
        {
            get => _rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set { _localRotation = Quaternion.Euler(value); Recompute(); }
        }

        public Vector3 forward => _rotation * Vector3.forward;
        public Vector3 up => _rotation * Vector3.up;

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(float x, float y, float z)
        {
            _localRotation = _localRotation * Quaternion.Euler(x, y, z);
            Recompute();
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - _position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        public Vector3 TransformDirection(Vector3 direction) => _rotation * direction;
        public Vector3 TransformDirection(float x, float y, float z) => _rotation * new Vector3(x, y, z);

        internal void Recompute()
        {
            if (_parent == null)
            {
                _position = _localPosition;
                _rotation = _localRotation;
            }
            else
            {
                _position = _parent._position + _parent._rotation * _localPosition;
                _rotation = _parent._rotation * _localRotation;
            }
            if (gameObject.colliders != null)
                foreach (Collider c in gameObject.colliders) Physics.Moved(c);
            foreach (Transform child in children) child.Recompute();
        }
    }
}
