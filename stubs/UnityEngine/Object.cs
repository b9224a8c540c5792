// Stand-in for Unity's UnityEngine.Object: names, Instantiate (a clone whose inner references
// point at the clone's own parts), Destroy at the end of the frame, and Unity's null semantics.
// The engine is not here; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsDestroyed { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Gives only the name; Unity appends the type in parentheses, such as "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero);
        }

        /// <summary>
        /// The rotation argument is ignored in this stub; Unity gives the clone that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void Destroy(Object obj, float delay)
        {
            if (delay <= 0f)
            {
                Destroy(obj);
            }
            else
            {
                Engine.QueueDestroy(obj, delay);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.Objects.ToList())
            {
                if (!go || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T asGameObject)
                {
                    found.Add(asGameObject);
                }
                found.AddRange(go.Components.OfType<T>().Where(c => c));
            }
            return found.ToArray();
        }

        private static T Clone<T>(T original, Transform parent, bool atPosition, Vector3 position) where T : Object
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is GameObject go ? go : (original as Component)?.gameObject;
            // Unity can also instantiate other objects, such as a ScriptableObject; this stub
            // throws for them.
            if (source == null)
            {
                throw new ArgumentException("Only a GameObject or a Component can be instantiated here: " + original.GetType());
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            using (Engine.Suspend())
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map);
                    }
                }
                var localPosition = source.transform.localPosition;
                copy.transform.SetParent(parent, false);
                copy.transform.localPosition = localPosition;
                if (atPosition)
                {
                    copy.transform.position = position;
                }
            }
            Engine.Activate(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            map[source.transform] = copy.transform;
            CopyFields(source.transform, copy.transform, map);
            foreach (var component in source.Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>
        /// Unity copies serialized fields: public or [SerializeField] ones of the game's classes, and
        /// the state of the engine's own components (everything not marked [NonSerialized]).
        /// </summary>
        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.DeclaringType.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                // Dictionaries are copied into the clone here; Unity does not serialize them, so
                // its clone keeps the field's initial value.
                case IDictionary dictionary:
                    var dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        dictionaryCopy[entry.Key] = CopyValue(entry.Value, map);
                    }
                    return dictionaryCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            var valueType = value.GetType();
            // A class without [Serializable] is handed over by reference, so the clone shares it;
            // Unity does not serialize such a field, so the clone keeps its own initial value.
            if (valueType.IsPrimitive || valueType.IsEnum || !valueType.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            var copy = valueType.IsValueType ? value : Activator.CreateInstance(valueType, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
