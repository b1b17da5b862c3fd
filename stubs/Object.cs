// Stand-in for the engine's object model: Object, ScriptableObject, GameObject and components, and
// the attributes the scripts carry. Only what the game and its host (example/) call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; } = "";

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// An independent copy of a GameObject or component with its children; it is awakened at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);

        /// <summary>
        /// Destroyed at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A RectTransform takes the place of the plain Transform, as in the engine.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform replacement)
            {
                replacement.TakePlaceOf(transform);
                components[0] = replacement;
            }
            else
            {
                components.Add(component);
                Engine.Awaken(component);
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) Engine.ActivationChanged(this, !wasActive);
        }

        /// <summary>
        /// The first active GameObject so named.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the routine to its first yield at once, then frame by frame.
        /// </summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
