// Part of the Unity engine stand-in: what Unity's serializer does. FillDefaults leaves a new
// component's serialized fields as a scene file would (empty arrays and lists, new [Serializable]
// objects, "" strings, placeholder objects for Component and GameObject references), and
// Instantiate deep-clones an object tree with references inside the tree pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>How deep placeholders may hold placeholders of their own.</summary>
        private const int MaxPlaceholderDepth = 3;
        /// <summary>
        /// Fill and Copy stop going deeper past eight levels of nested objects, while Unity's
        /// serializer stops at a depth of ten.
        /// </summary>
        private const int MaxNesting = 8;
        private const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly sEngine = typeof(Object).Assembly;

        [ThreadStatic]
        private static int sDepth;

        // ---- serialized defaults ----

        /// <summary>With placeholders false, only arrays, lists, strings and [Serializable] objects are filled.</summary>
        internal static void FillDefaults(Component component, bool placeholders)
        {
            Fill(component, component, 0, placeholders);
        }

        private static void Fill(object target, Component owner, int nesting, bool placeholders)
        {
            if (nesting > MaxNesting)
            {
                return;
            }
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                var value = field.GetValue(target);
                if (value != null)
                {
                    if (IsSerializableClass(type))
                    {
                        Fill(value, owner, nesting + 1, placeholders);
                    }
                    else if (value is IList && IsSerializableClass(ElementType(type)))
                    {
                        // Unity's arrays of [Serializable] objects hold no nulls.
                        var list = (IList)value;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == null)
                            {
                                list[i] = New(ElementType(type));
                            }
                            if (list[i] != null)
                            {
                                Fill(list[i], owner, nesting + 1, placeholders);
                            }
                        }
                    }
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(target, "");
                }
                else if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
                {
                    if (placeholders && sDepth < MaxPlaceholderDepth)
                    {
                        // Unity leaves an unassigned Component or GameObject reference null, but
                        // this stub gives it a placeholder child object, with placeholders nested
                        // at most three deep.
                        field.SetValue(target, Placeholder(type, field.Name, owner));
                    }
                }
                else if (IsSerializableClass(type))
                {
                    var made = New(type);
                    if (made != null)
                    {
                        Fill(made, owner, nesting + 1, placeholders);
                        field.SetValue(target, made);
                    }
                }
            }
        }

        /// <summary>A child of the owner standing for the object a scene would reference; its scripts do not run.</summary>
        private static object Placeholder(Type type, string name, Component owner)
        {
            sDepth++;
            try
            {
                var go = new GameObject(name, true);
                go.transform.mParent = owner.transform;
                owner.transform.mChildren.Add(go.transform);
                if (type == typeof(GameObject))
                {
                    return go;
                }
                return EngineLoop.AddComponent(go, type, null);
            }
            finally
            {
                sDepth--;
            }
        }

        /// <summary>Unity's serialized fields, from the type down to its bases, stopping at the engine's own types.</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != sEngine && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>A [Serializable] class of the game's (or a UnityEvent); not a system type or a delegate.</summary>
        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && !type.IsArray
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        /// <summary>Whether Unity's serializer keeps a field of this type (so that a clone gets its value).</summary>
        private static bool IsSerializableType(Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || IsSerializableClass(type))
            {
                return true;
            }
            var element = ElementType(type);
            return element != typeof(object) && !element.IsArray && !typeof(IList).IsAssignableFrom(element) && IsSerializableType(element);
        }

        private static Type ElementType(Type listType)
        {
            if (listType.IsArray)
            {
                return listType.GetElementType();
            }
            return listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(List<>) ? listType.GetGenericArguments()[0] : typeof(object);
        }

        private static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // An asset: a shallow copy.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(sourceGo.transform, map, pairs);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in pairs)
            {
                CopyComponent(pair.Key, pair.Value, map);
            }
            var rootTransform = root.transform;
            if (placement != null)
            {
                rootTransform.SetParentSilently(parent);
                rootTransform.position = placement.Item1;
                rootTransform.rotation = placement.Item2;
            }
            else if (parent != null)
            {
                var t = sourceGo.transform;
                rootTransform.SetParentSilently(parent);
                if (worldSpace)
                {
                    rootTransform.position = t.position;
                    rootTransform.rotation = t.rotation;
                }
            }
            else
            {
                rootTransform.position = sourceGo.transform.position;
                rootTransform.rotation = sourceGo.transform.rotation;
            }
            EngineLoop.Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(Transform source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var sgo = source.gameObject;
            var go = new GameObject(sgo.name, sgo.mPlaceholder);
            go.mActiveSelf = sgo.mActiveSelf;
            go.hideFlags = sgo.hideFlags;
            map[sgo] = go;
            map[source] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source, go.transform));
            foreach (var c in sgo.mComponents)
            {
                if (c is Transform)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.mGameObject = go;
                go.mComponents.Add(clone);
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
                var behaviour = c as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)clone).mEnabled = behaviour.mEnabled;
                }
                var mono = clone as MonoBehaviour;
                if (mono != null)
                {
                    EngineLoop.AddCloned(mono);
                }
            }
            foreach (var child in source.mChildren)
            {
                var childGo = CloneTree(child, map, pairs);
                childGo.transform.mParent = go.transform;
                go.transform.mChildren.Add(childGo.transform);
            }
            return go;
        }

        /// <summary>The engine's fields are all copied; the game's only where Unity serializes them.</summary>
        private static void CopyComponent(Component source, Component clone, Dictionary<Object, Object> map)
        {
            var transform = source as Transform;
            if (transform != null)
            {
                var t = (Transform)clone;
                t.localPosition = transform.localPosition;
                t.localRotation = transform.localRotation;
                t.localScale = transform.localScale;
            }
            for (var type = source.GetType(); type != typeof(Transform) && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == sEngine;
                foreach (var field in engine ? type.GetFields(Fields) : SerializedFields(type).Where(f => f.DeclaringType == type && IsSerializableType(f.FieldType)))
                {
                    if (!field.IsStatic && !field.IsLiteral)
                    {
                        field.SetValue(clone, Copy(field.GetValue(source), map, engine, 0));
                    }
                }
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, bool engine, int nesting)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            var obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (nesting > MaxNesting)
            {
                return value;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, engine, nesting + 1), i);
                }
                return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(Copy(item, map, engine, nesting + 1));
                }
                return list;
            }
            if (engine && value is IDictionary)
            {
                return Activator.CreateInstance(type);
            }
            if (value is Events.UnityEvent)
            {
                // Listeners added at run time are not serialized, so the clone has none.
                return Activator.CreateInstance(type, true);
            }
            if (IsSerializableClass(type))
            {
                var copy = New(type);
                if (copy == null)
                {
                    return value;
                }
                foreach (var field in SerializedFields(type).Where(f => IsSerializableType(f.FieldType)))
                {
                    field.SetValue(copy, Copy(field.GetValue(value), map, false, nesting + 1));
                }
                return copy;
            }
            return value;
        }
    }
}
