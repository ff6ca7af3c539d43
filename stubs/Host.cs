// Stand-in for the Unity engine's player loop and serializer: the host's side, which the example
// and the tests call to build a scene and run its frames. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
            public Action call;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public static int frameCount;

        /// <summary>Empties the scene and sets the clock back, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            frameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            TouchControlsKit.TCKInput.Clear();
        }

        /// <summary>Takes a hierarchy out of the scene: it is only copied, as a prefab is.</summary>
        public static GameObject Prefab(GameObject root)
        {
            // Prefab is not part of Unity; the scene objects are only flagged as out of the scene,
            // while Unity keeps prefabs as separate assets.
            root.inScene = false;
            foreach (Transform child in root.transform)
                Prefab(child.gameObject);
            return root;
        }

        /// <summary>Runs frames of the given length for the given seconds of real time.</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0; t < seconds - frame / 2; t += frame)
                Step(frame);
        }

        /// <summary>One frame: Start, Update, invokes, coroutines, agents, triggers, end of frame.</summary>
        public static void Step(float frame)
        {
            frameCount++;
            Time.deltaTime = frame * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            }

            foreach (Invocation i in invokes.ToArray())
            {
                while (!i.cancelled && Time.time >= i.due)
                {
                    if (i.rate > 0)
                        i.due += i.rate;
                    else
                        i.cancelled = true;
                    i.call();
                }
            }
            invokes.RemoveAll(i => i.cancelled);

            RunCoroutines(false);
            foreach (NavMeshAgent agent in Live<NavMeshAgent>())
                agent.Move(Time.deltaTime);
            // Trigger messages come after Update and need no Rigidbody; only bounds overlap
            // counts. In Unity, they come from the physics step before Update, and one collider of
            // the pair must have a Rigidbody.
            Triggers();
            RunCoroutines(true);
            TouchControlsKit.TCKInput.Clear();
        }

        /// <summary>The components of a kind on active objects in the scene.</summary>
        internal static List<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && c.gameObject.inScene && c.gameObject.activeInHierarchy)
                    list.Add(t);
            }
            return list;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                if (!c.done && c.atEndOfFrame == endOfFrame && c.frame < frameCount && Time.time >= c.resumeAt)
                    Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Resume(Coroutine c)
        {
            if (c.done || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            object wait = c.routine.Current;
            c.frame = wait is WaitForEndOfFrame ? frameCount - 1 : frameCount;
            c.atEndOfFrame = wait is WaitForEndOfFrame;
            c.resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        /// <summary>Sends the trigger messages: exit when they part, then enter on the first frame and stay after.</summary>
        static void Triggers()
        {
            List<Collider> all = Live<Collider>().FindAll(c => c.enabled);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger)
                    continue;
                foreach (Collider other in all)
                {
                    if (!other.isTrigger && other.gameObject != trigger.gameObject && Physics.Overlap(trigger.bounds, other.bounds))
                        now.Add((trigger, other));
                }
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                // A collider switched off or deactivated drops out with no exit message.
                if (!now.Contains((trigger, other)) && trigger.InWorld && other.InWorld)
                {
                    Send(trigger.gameObject, "OnTriggerExit", other);
                    Send(other.gameObject, "OnTriggerExit", trigger);
                }
            }
            foreach ((Collider trigger, Collider other) in now)
            {
                string message = touching.Contains((trigger, other)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(trigger.gameObject, message, other);
                Send(other.gameObject, message, trigger);
            }
            touching = now;
        }

        /// <summary>Calls a method by name, of any visibility, on every behaviour of the object.</summary>
        internal static void Send(GameObject target, string message, Collider other = null)
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour b)
                    Send(b, message, other);
            }
        }

        static void Send(MonoBehaviour b, string message, Collider other = null)
        {
            MethodInfo method = FindMethod(b.GetType(), message, other == null ? Type.EmptyTypes : new[] { typeof(Collider) });
            if (method != null)
                Call(method, b, other == null ? null : new object[] { other });
        }

        /// <summary>As in the engine, an exception in a script is logged and the frame goes on.</summary>
        internal static void Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + method.DeclaringType.Name + "." + method.Name);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        /// <summary>The fields the engine serializes: public or [SerializeField], not [NonSerialized].
        /// Of the stand-ins' own types every field is scene data unless [NonSerialized].</summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || engine || f.IsDefined(typeof(SerializeField), false)))
                        fields.Add(f);
                }
            }
            return fields;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System";
        }

        /// <summary>Fills the null fields as the engine does for an object in a scene: lists and
        /// arrays empty, [Serializable] classes new, and so on inside them.</summary>
        internal static void InitSerialized(object target, int depth)
        {
            // Nesting stops at 7 here, while Unity's serializer stops at a depth of 10.
            if (depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                        value = "";
                    else if (t.IsArray)
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                        value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t))
                        value = Activator.CreateInstance(t);
                    f.SetValue(target, value);
                }
                if (value != null && IsSerializableClass(t))
                    InitSerialized(value, depth + 1);
            }
        }

        /// <summary>Copies a hierarchy as the engine's Instantiate does: new components, their
        /// serialized fields copied, references into the hierarchy pointed at the copies.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> copied = new List<Component>();
            GameObject root = CopyTree(original, parent, map, copied);
            foreach (Component source in copied)
            {
                Component target = (Component)map[source];
                foreach (FieldInfo f in SerializedFields(source.GetType()))
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copied)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
                copied.Add(c);
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, go.transform, map, copied);
            return go;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object)
                return map.TryGetValue(value, out object copy) ? copy : value;
            Type t = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                    result.Add(CopyValue(item, map));
                return result;
            }
            if (IsSerializableClass(t))
            {
                object result = Activator.CreateInstance(t);
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(result, CopyValue(f.GetValue(value), map));
                return result;
            }
            return value;
        }
    }
}
