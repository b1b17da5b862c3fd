// Stand-in for the engine's Transform and RectTransform: a hierarchy of local positions and
// rotations; moving or turning a parent moves its children. Scale stays local.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Vector3 position
        {
            // Ignores the parent's localScale, unlike Unity, where a parent's scale also scales
            // the world positions of its children.
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        /// <summary>
        /// Matches only direct children by exact name; Unity's Find also takes a path such as
        /// "a/b".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        internal void TakePlaceOf(Transform old)
        {
            (_parent, children) = (old._parent, old.children);
            (localPosition, localRotation, localScale) = (old.localPosition, old.localRotation, old.localScale);
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            children.ForEach(c => c._parent = this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; }
    }
}
