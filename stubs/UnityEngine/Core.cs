// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a plain object tree that the console player drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        public override string ToString() {
            return name;
        }

        /// <summary>
        /// Clones the whole hierarchy with its components; fields that referred to an object or
        /// component inside the original point at the clone's own copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Copy(original, parent, map);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            EngineHost.Enable(clone);
            return clone;
        }

        /// <summary>Takes the object and its children out of the scene.</summary>
        public static void Destroy(GameObject go) {
            EngineHost.Unregister(go);
            go.transform.SetParent(null);
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.eulerAngles = source.transform.eulerAngles;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) {
                ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            }
            foreach (Component component in source.components) {
                if (!(component is Transform)) {
                    map[component] = go.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                }
            }
            foreach (Transform child in source.transform.children) {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Copies what Unity serializes (public or [SerializeField] fields), each array and list
        // copied too, with references into the original pointed at the clone.
        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map) {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField))) {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object obj) {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; private set; }

        public GameObject() : this("GameObject") {
        }

        public GameObject(string name, params Type[] types) {
            this.name = name;
            transform = (Transform)Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            EngineHost.Register(this);
            foreach (Type type in types) {
                if (!typeof(Transform).IsAssignableFrom(type)) {
                    AddComponent(type);
                }
            }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return active; }
        }

        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>()) {
                if (!components.Exists(c => required.type.IsInstanceOfType(c))) {
                    AddComponent(required.type);
                }
            }
            Component component = Attach((Component)Activator.CreateInstance(type, true));
            EngineHost.Enable(component);
            return component;
        }

        internal Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value) {
            if (active != value) {
                List<Component> before = EngineHost.Running(this);
                active = value;
                EngineHost.ActiveChanged(this, before);
            }
        }
    }

    public class Component : Object {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// World position is the parent's world position plus the local one; the parents' rotation and
    /// scale are ignored. Angles are kept per object and read back in [0, 360).
    /// </summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 angles;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent {
            get { return parentTransform; }
        }

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles {
            get { return angles; }
            set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        static float Wrap(float angle) {
            float wrapped = angle % 360f;
            if (wrapped < 0f) {
                wrapped += 360f;
            }
            return wrapped >= 360f ? 0f : wrapped;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }
}
