// Stand-in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour and
// Transform, with Unity's lifecycle order (Awake, OnEnable, Start, FixedUpdate, Update, coroutines,
// OnDisable). Nothing is rendered. Host lets a program play the part of Unity's player.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName;
        internal bool destroyed;

        public string name
        {
            get => this is Component component ? component.gameObject.objectName : objectName;
            set
            {
                if (this is Component component) component.gameObject.objectName = value;
                else objectName = value;
            }
        }

        public int GetInstanceID() => id;

        public override string ToString() => name;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed, bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => id;

        public static GameObject Instantiate(GameObject original) => Host.Clone(original);

        /// <summary>Destroys at once (Unity waits for the end of the frame); OnDisable runs first.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) Destroy(component);
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                gameObject.destroyed = true;
                GameObject.all.Remove(gameObject);
                return;
            }
            obj.destroyed = true;
            // Only OnDisable is sent here. Unity would also send OnDestroy to the behaviour, which
            // this stub never calls.
            Component destroyedComponent = (Component)obj;
            (destroyedComponent as MonoBehaviour)?.Sync();
            destroyedComponent.gameObject.components.Remove(destroyedComponent);
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        /// <summary>Active objects only; the array's element type is the asked type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Host.Scene().SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            all.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool IsPrefab => prefab || transform.parent != null && transform.parent.gameObject.IsPrefab;

        public void SetActive(bool value)
        {
            active = value;
            Host.Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            Host.InitSerialized(component);
            Host.Sync();
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Matches the whole name only. Unity also accepts a path such as "Parent/Child", which
        /// finds nothing here.
        /// </summary>
        public static GameObject Find(string name) => Host.Scene().FirstOrDefault(go => go.name == name);

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Scene().Where(go => go.tag == tag).ToArray();

        /// <summary>Calls the method of that name, private ones too, on each behaviour of the object.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            // When no behaviour has the method, nothing happens. Unity's default SendMessage logs
            // an error that the message has no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.destroyed) behaviour.Call(methodName, args);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public void StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        /// <summary>Awake, then OnEnable, when the object becomes active; OnDisable when it stops.</summary>
        internal void Sync()
        {
            bool wanted = !destroyed && gameObject.activeInHierarchy && !gameObject.IsPrefab;
            if (wanted == live) return;
            live = wanted;
            if (!wanted)
            {
                Call("OnDisable");
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (live) Call("OnEnable");
        }

        internal void Call(string methodName, params object[] args) =>
            Host.Method(GetType(), methodName, args.Length)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value
                : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Inverse(parent.lossyScale));
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            localScale = newParent == null ? worldScale : Vector3.Scale(worldScale, Inverse(newParent.lossyScale));
            Host.Sync();
        }

        static Vector3 Inverse(Vector3 scale) => new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
    }

    /// <summary>
    /// The host's part, which Unity's player plays: building a scene, setting serialized fields as
    /// a scene file does, stepping frames and clearing every object.
    /// </summary>
    public static class Host
    {
        static int deferring;
        /// <summary>The thread that plays the player's part is Unity's main thread.</summary>
        static Thread mainThread;
        static readonly ConcurrentQueue<Action> mainThreadWork = new ConcurrentQueue<Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Objects built here get Awake and OnEnable once all of them exist, as in a scene load.</summary>
        public static void Build(Action build)
        {
            mainThread = Thread.CurrentThread;
            deferring++;
            try { build(); }
            finally { deferring--; }
            Sync();
        }

        /// <summary>Marks an object as a prefab asset: outside the scene, never started.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        /// <summary>Sets a serialized field, private ones too, as a scene file does.</summary>
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Declared);
                if (info != null)
                {
                    info.SetValue(component, value);
                    return component;
                }
            }
            throw new MissingFieldException(component.GetType().Name, field);
        }

        /// <summary>One frame: work handed to the main thread, Start where due, FixedUpdate (not while time stands still), Update, coroutines.</summary>
        public static void Step(int frames = 1)
        {
            mainThread = Thread.CurrentThread;
            for (int frame = 0; frame < frames; frame++)
            {
                while (mainThreadWork.TryDequeue(out Action work)) work();
                foreach (MonoBehaviour behaviour in Live())
                {
                    if (behaviour.live && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
                }
                // FixedUpdate runs exactly once per frame here while time runs. Unity runs it once
                // per fixed timestep that has passed, which can be zero or several times in a
                // frame.
                if (Time.timeScale > 0) CallLive("FixedUpdate");
                CallLive("Update");
                foreach (Routine routine in routines.ToArray())
                {
                    routine.wait -= Time.deltaTime;
                    if (routine.owner.live && routine.wait > 0) continue;
                    routines.Remove(routine);
                    if (routine.owner.live) StartRoutine(routine.owner, routine.body);
                }
            }
        }

        /// <summary>Drops every object without callbacks and the work waiting for the main thread, and sets time running again.</summary>
        public static void Clear()
        {
            mainThread = Thread.CurrentThread;
            mainThreadWork.Clear();
            foreach (GameObject gameObject in GameObject.all)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(component => component.destroyed = true);
            }
            GameObject.all.Clear();
            routines.Clear();
            Time.timeScale = 1;
        }

        /// <summary>Runs the work on the main thread in the next frame.</summary>
        internal static void OnMainThread(Action work) => mainThreadWork.Enqueue(work);

        /// <summary>Every lookup goes through here and, as in Unity, only the main thread may make one.</summary>
        internal static GameObject[] Scene()
        {
            if (Thread.CurrentThread != mainThread) throw new InvalidOperationException("Objects can only be looked up from the main thread.");
            return GameObject.all.Where(go => go.activeInHierarchy && !go.IsPrefab).ToArray();
        }

        static MonoBehaviour[] Live() => Scene().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.live).ToArray();

        static void CallLive(string methodName)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.live && behaviour.started) behaviour.Call(methodName);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Only WaitForSeconds is honoured. Any other yielded value waits one frame here, where
            // Unity would wait for what it names, such as the end of the frame.
            if (routine.MoveNext()) routines.Add(new Routine { owner = owner, body = routine, wait = routine.Current is WaitForSeconds wait ? wait.seconds : 0 });
        }

        sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal float wait;
        }

        internal static void Sync()
        {
            if (deferring > 0) return;
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) behaviour.Sync();
            }
        }

        internal static MethodInfo Method(Type type, string name, int parameterCount)
        {
            if (!methods.TryGetValue((type, name, parameterCount), out MethodInfo method))
            {
                for (Type declaring = type; method == null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
                {
                    method = declaring.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                }
                methods[(type, name, parameterCount)] = method;
            }
            return method;
        }

        static IEnumerable<FieldInfo> SerializedFields(Component component)
        {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Declared))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized
                        && !typeof(Delegate).IsAssignableFrom(field.FieldType)) yield return field;
                }
            }
        }

        /// <summary>Unity's serializer leaves no string, array or list field null.</summary>
        internal static void InitSerialized(Component component)
        {
            foreach (FieldInfo field in SerializedFields(component))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null) continue;
                if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        /// <summary>Copies the object with its children and components; references inside point at the copy.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            deferring++;
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    foreach (FieldInfo field in SerializedFields(component)) field.SetValue(pair.Value, Remap(field.GetValue(component), map));
                }
            }
            deferring--;
            Sync();
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
