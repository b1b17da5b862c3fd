// Stand-in for the engine's Instantiate: a deep copy of a GameObject (or of a component's
// GameObject) with its children, components and serializable data. References into the copied
// tree point into the copy; assets stay shared; state behaviours are copied per animator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        private static readonly MethodInfo MemberwiseCopy =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly Dictionary<object, object> _copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<GameObject> _tree;

        public Object Copy { get; }

        public Cloner(Object original, bool composing)
        {
            var root = original is Component component ? component.gameObject : (GameObject)original;
            _tree = Engine.Subtree(root, false).ToHashSet();
            var copy = (GameObject)Fix(root);
            copy.transform._parent = null;
            copy.name = root.name + "(Clone)";
            foreach (var gameObject in Engine.Subtree(copy, false)) Engine.Register(gameObject);
            Copy = (Object)_copies[original];
            if (!composing && copy.activeSelf) Engine.ActivationChanged(copy, true);
        }

        private object Fix(object value)
        {
            if (value is null) return null;
            if (_copies.TryGetValue(value, out var known)) return known;
            var type = value.GetType();
            switch (value)
            {
                case GameObject gameObject when _tree.Contains(gameObject):
                case Component component when _tree.Contains(component.gameObject):
                case StateMachineBehaviour _:
                    return CopyFields(value);
                case Object _:
                    return value;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    _copies[value] = arrayCopy;
                    for (var i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Fix(array.GetValue(i)), i);
                    return arrayCopy;
                case IList list when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(type);
                    _copies[value] = listCopy;
                    foreach (var item in list) listCopy.Add(Fix(item));
                    return listCopy;
            }

            // Unity serializes plain [Serializable] objects inline, so two fields that share one
            // object get separate copies; here _copies keeps them sharing a single copy.
            return !type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                ? CopyFields(value)
                : value;
        }

        private object CopyFields(object value)
        {
            // All instance fields are copied, private unserialized ones too, while Unity's
            // Instantiate carries over serialized fields only.
            var copy = MemberwiseCopy.Invoke(value, null);
            _copies[value] = copy;
            for (var type = value.GetType(); type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, Fix(field.GetValue(value)));
                }
            }

            if (copy is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return copy;
        }
    }
}
