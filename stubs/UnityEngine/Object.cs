// Stand-in for the Unity engine's objects and components (Unity is not rebuilt): objects, their
// components, hierarchy, activity, messages by name and destruction, as the engine does them.
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destroy takes only the object in this stub, while Unity also has an overload that delays
        /// destruction by a number of seconds.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroying.Add(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            return a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }
#pragma warning restore 660, 661

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            Component[] before = GetComponentsInChildren<Component>();
            activeSelf = value;
            Component[] after = GetComponentsInChildren<Component>();
            foreach (Component c in after.Except(before).Where(c => c.state > 0))
            {
                Engine.Call(c, "OnEnable");
            }
            foreach (Component c in before.Except(after))
            {
                if (c.state > 0)
                {
                    Engine.Call(c, "OnDisable");
                }
                Engine.routines.RemoveAll(r => r.owner == c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.pending.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool taken = false;
            foreach (Component c in components.ToArray())
            {
                taken |= Engine.Call(c, methodName, value);
            }
            if (!taken)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal int state;
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing in this stub, while Unity's StartCoroutine returns a Coroutine handle
        /// that StopCoroutine can take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Engine.Routine { owner = this, body = routine });
        }

        public void StartCoroutine(string methodName)
        {
            Engine.Call(this, methodName);
        }
    }

    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is dropped here. In the Unity editor it labels an entry added to the
        /// component's context menu in the Inspector.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }
}
