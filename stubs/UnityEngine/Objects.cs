// Stand-in for the engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        internal static bool Dead(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Engine.Kill(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.Kill(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.comps.ToList())
            {
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    return t;
                }
            }
            return null;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        bool _self = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            tr = new Transform();
            Attach(tr);
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => tr;
        public bool activeSelf => _self;
        public bool activeInHierarchy => !destroyed && _self && (tr.p == null || tr.p.gameObject.activeInHierarchy);

        void Attach(Component c)
        {
            c.gameObject = this;
            c.awoken = c is Transform;
            comps.Add(c);
            Engine.comps.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    var r = new RectTransform { position = tr.position, localScale = tr.localScale, rotation = tr.rotation, p = tr.p };
                    foreach (var o in Engine.objects)
                    {
                        if (ReferenceEquals(o.tr.p, tr))
                        {
                            o.tr.p = r;
                        }
                    }
                    r.gameObject = this;
                    r.awoken = true;
                    comps[comps.IndexOf(tr)] = r;
                    Engine.comps[Engine.comps.IndexOf(tr)] = r;
                    tr.destroyed = true;
                    tr = r;
                }
                return tr;
            }
            // Only the first type of each RequireComponent attribute is added here, whereas Unity
            // also honours the second and third.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.loading > 0)
            {
                Engine.pending.Add(c);
            }
            else if (activeInHierarchy)
            {
                Engine.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return comps.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return comps.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            if (value != _self)
            {
                Engine.Activation(this, () => _self = value);
            }
        }

        public void SendMessage(string methodName)
        {
            Engine.Message(this, methodName, new object[0]);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.Message(this, methodName, new[] { value });
        }

        internal bool IsUnder(GameObject root)
        {
            for (var t = tr; t != null; t = t.p)
            {
                if (ReferenceEquals(t.gameObject, root))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub: changing it calls no OnEnable or OnDisable, as Unity does.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.Run(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.Stop(r => r == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.Stop(r => r.owner == this);
        }
    }

    public class Transform : Component
    {
        internal Transform p;

        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Aliases the world position and ignores the parent, whereas Unity's localPosition is
        /// relative to the parent.
        /// </summary>
        public Vector3 localPosition
        {
            get => position;
            set => position = value;
        }

        public Transform parent
        {
            get => p;
            set => SetParent(value);
        }

        public void SetParent(Transform parent)
        {
            Engine.Activation(gameObject, () => p = parent);
        }

        /// <summary>
        /// Drops worldPositionStays, which Unity uses to keep the world pose when reparenting.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            SetParent(parent);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
