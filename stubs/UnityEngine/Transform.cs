// Stand-in for Unity's Transform and RectTransform: a position relative to the parent, scale,
// rotation, parent and children (no rotation or scale of children). The engine is not here; see README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        [NonSerialized] private Transform parentField;
        [NonSerialized] private List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField == null ? value : value - parentField.position; }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here; Unity
            // throws a UnityException.
            return children[index];
        }

        public Transform Find(string childName)
        {
            // Matches direct children by name only; Unity also accepts a path such as "a/b" to
            // search deeper.
            return children.Find(c => c.name == childName);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            rotation = old.rotation;
            parentField = old.parentField;
            children = old.children;
            if (parentField != null)
            {
                parentField.children[parentField.children.IndexOf(old)] = this;
            }
            foreach (var child in children)
            {
                child.parentField = this;
            }
        }

        internal void Detach()
        {
            parentField?.children.Remove(this);
            parentField = null;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
