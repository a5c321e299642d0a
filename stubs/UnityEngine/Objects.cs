// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour, ScriptableObject, coroutines). Plain, but with the engine's
// rules that the scripts rely on: "fake null" for destroyed objects, deferred Destroy, messages by
// name, Awake/OnEnable/Start order, Instantiate cloning a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool pendingDestroy;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the bare name in this stub, unlike Unity, which adds the type name in parentheses
        /// after it.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>
        /// The delay is ignored in this stub: the object is queued exactly as with no delay, unlike
        /// Unity, which destroys it only after delay seconds.
        /// </summary>
        public static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                Engine.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Cloner.Clone(original, parent, null, worldPositionStays);
        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, which applies it to the
        /// clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, position, true);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    found.Add(self);
                }
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the constructor in this stub, so neither Awake nor OnEnable is called, unlike
        /// Unity, which calls them when the instance is created.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;
        internal Engine.SceneRecord scene;
        private Transform ownTransform;

        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => ownTransform;
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            ownTransform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Engine.Register(this);
            foreach (Type type in types)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            var before = Engine.Hierarchy(this).Select(go => go.activeInHierarchy).ToList();
            activeFlag = value;
            var all = Engine.Hierarchy(this);
            for (int i = 0; i < all.Count; i++)
            {
                if (before[i] != all[i].activeInHierarchy)
                {
                    Engine.ActiveChanged(all[i], all[i].activeInHierarchy);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return SwapToRectTransform();
            }
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            {
                Type needed = required.m_Type0 == typeof(Collider2D) ? typeof(BoxCollider2D) : required.m_Type0;
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(needed);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        private RectTransform SwapToRectTransform()
        {
            if (ownTransform is RectTransform rect)
            {
                return rect;
            }
            var replacement = new RectTransform();
            replacement.gameObject = this;
            replacement.TakeOver(ownTransform);
            components[components.IndexOf(ownTransform)] = replacement;
            ownTransform = replacement;
            return replacement;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Hierarchy(this)
                .Where(go => includeInactive || go.activeInHierarchy || go.isAsset)
                .SelectMany(go => go.GetComponents<T>())
                .ToArray();

        /// <summary>
        /// Matches the whole name only in this stub, unlike Unity, which reads a '/' in the
        /// argument as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        /// <summary>
        /// An undefined tag just gives null in this stub, unlike Unity, which throws for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.LiveObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
            if (old.parentTransform != null)
            {
                int index = old.parentTransform.children.IndexOf(old);
                old.parentTransform.children[index] = this;
                parentTransform = old.parentTransform;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>
        /// Only the z angle is kept in this stub and there is no setter, unlike Unity, which keeps
        /// a full 3D rotation that can be set.
        /// </summary>
        public Quaternion rotation
        {
            get
            {
                float z = localRotation.eulerAngles.z + (parentTransform == null ? 0 : parentTransform.rotation.eulerAngles.z);
                return Quaternion.Euler(0, 0, z);
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 local) => position + rotation.Rotate(Vector3.Scale(lossyScale, local));

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 scale = lossyScale;
            Vector3 unrotated = Quaternion.Euler(0, 0, -rotation.eulerAngles.z).Rotate(world - position);
            return new Vector3(Div(unrotated.x, scale.x), Div(unrotated.y, scale.y), Div(unrotated.z, scale.z));
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 right => rotation.Rotate(Vector3.right);
        public Vector3 up => rotation.Rotate(Vector3.up);
        public Vector3 forward => Vector3.forward;

        /// <summary>
        /// Only eulers.z is applied in this stub; x and y are dropped, unlike Unity, which rotates
        /// about all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = Quaternion.Euler(0, 0, localRotation.eulerAngles.z + eulers.z);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent != null)
            {
                gameObject.scene = newParent.gameObject.scene;
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                foreach (GameObject go in Engine.Hierarchy(gameObject))
                {
                    Engine.ActiveChanged(go, go.activeInHierarchy);
                }
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
            }
        }

        /// <summary>
        /// Compares direct children by name only in this stub, unlike Unity, which also follows
        /// '/'-separated paths to deeper children.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Instantiate: clones the whole hierarchy; new components of the same types get their public
    /// and [SerializeField] fields (engine parts: all their fields), with references into the
    /// cloned hierarchy pointed at the clones.
    /// </summary>
    internal static class Cloner
    {
        public static T Clone<T>(T original, Transform parent, Vector3? position, bool worldPositionStays) where T : Object
        {
            // Anything other than a GameObject or Component throws in this stub, unlike Unity,
            // which also clones other objects such as a ScriptableObject.
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                throw new ArgumentException("Instantiate takes a GameObject or a Component");
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject root;
            using (Engine.Building())
            {
                root = CloneObject(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs)
                {
                    CopyFields(from, to, map);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldPositionStays);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
            }
            Engine.AwakeNew(Engine.Hierarchy(root));
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            clone.activeFlag = source.activeFlag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (source.transform is RectTransform)
            {
                clone.AddComponent<RectTransform>();
                map[source.transform] = clone.transform;
            }
            pairs.Add((source.transform, clone.transform));
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                Engine.ComponentAdded(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childClone = CloneObject(child.gameObject, map, pairs);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool enginePart = !(from is MonoBehaviour) && from.GetType().Assembly == typeof(Object).Assembly;
            for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if ((enginePart || serialized) && !field.IsInitOnly && field.Name != "children" && field.Name != "parentTransform")
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                typeof(Behaviour).GetField("enabledFlag", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(to, b.enabled);
            }
        }

        /// <summary>
        /// Arrays and lists whose elements are not engine objects, and any other reference value,
        /// are passed through unchanged, so the clone shares them with the original, unlike Unity,
        /// which copies serialized fields by value.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
