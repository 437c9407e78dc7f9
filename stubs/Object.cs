// Stand-in for the Unity engine (not the engine): objects, components, transforms and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in a scene; a destroyed object compares equal to null and tests false.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool m_bDestroyed;

        public static implicit operator bool(Object o) => o is not null && !o.m_bDestroyed;
        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies a prefab with its children and components, fields included; references inside it
        /// point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            Clone(original, map);
            foreach (var copy in map.Values)
            {
                foreach (var field in Engine.Fields(copy.GetType()))
                {
                    if (field.GetValue(copy) is Object value && map.TryGetValue(value, out var mapped))
                        field.SetValue(copy, mapped);
                }
                if (copy is GameObject go)
                {
                    go.m_Components = go.m_Components.Select(c => (Component)map[c]).ToList();
                    Engine.s_Objects.Add(go);
                }
                if (copy is Transform transform)
                    transform.m_Children = transform.m_Children.Select(c => (Transform)map[c]).ToList();
            }
            var root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            root.transform.m_Parent = null;
            root.transform.SetParent(parent, false);
            Engine.Wake();
            return root;
        }

        private static void Clone(GameObject go, Dictionary<Object, Object> map)
        {
            map[go] = (Object)go.MemberwiseClone();
            foreach (var c in go.m_Components)
                map[c] = (Object)c.MemberwiseClone();
            foreach (var child in go.transform.m_Children)
                Clone(child.gameObject, map);
        }

        /// <summary>
        /// Removes the object with its children at the end of the frame, or t seconds later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0.0f)
        {
            Engine.s_Doomed.Add(((GameObject)obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).m_bKeep = true;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            return Engine.s_Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<T>().ToArray();
        }
    }

    public enum FindObjectsSortMode { None, InstanceID }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> m_Components = new();
        internal bool m_bActive = true, m_bKeep;

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.s_Objects.Add(this);
        }

        public bool activeSelf => m_bActive;
        public bool activeInHierarchy => m_bActive && (transform.m_Parent is null || transform.m_Parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => m_bActive = value;

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Components of this object and its children, leaving out inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
                return new T[0];
            return m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.s_Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Position relative to the parent; scale is the object's own (parents' scale and rotation are not
    /// applied).
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new();

        public Transform parent => m_Parent;

        public Vector3 position
        {
            get => m_Parent is null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent is null ? value : value - m_Parent.position;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var vecWorld = position;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
                position = vecWorld;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken, m_bStarted;

        /// <summary>
        /// Runs the routine up to its first yield now, then on with the frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { m_Owner = this, m_Routine = routine };
            if (coroutine.Step())
                Engine.s_Coroutines.Add(coroutine);
            return coroutine;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal float m_flWakeAt;
        internal Func<bool> m_fnUntil;
        internal int m_iFrame;

        internal bool Ready => Engine.s_iFrame > m_iFrame && Time.time >= m_flWakeAt && (m_fnUntil == null || m_fnUntil());

        /// <summary>
        /// Runs to the next yield; false once the routine has ended or thrown.
        /// </summary>
        internal bool Step()
        {
            try
            {
                if (!m_Routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            m_iFrame = Engine.s_iFrame;
            m_flWakeAt = Time.time + (m_Routine.Current is WaitForSeconds wait ? wait.m_flSeconds : 0.0f);
            m_fnUntil = (m_Routine.Current as WaitUntil)?.m_fnPredicate;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float m_flSeconds;
        public WaitForSeconds(float seconds) => m_flSeconds = seconds;
    }

    public class WaitUntil
    {
        internal Func<bool> m_fnPredicate;
        public WaitUntil(Func<bool> predicate) => m_fnPredicate = predicate;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
