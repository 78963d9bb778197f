// Stand-in for Unity: Transform and RectTransform, in 2D (rotation about z only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, z rotation and scale relative to the parent, and the ordered children.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        /// <summary>
        /// A single angle about z stands for the whole rotation, where Unity keeps a full 3D
        /// rotation.
        /// </summary>
        [SerializeField] private float m_LocalAngle;
        [SerializeField] private Vector3 m_LocalScale = new Vector3(1, 1, 1);
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// Only z is used; it is kept in [0, 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            // Reading always gives 0 for x and y, and writing ignores them. Unity's eulerAngles
            // carries all three angles.
            get { return new Vector3(0, 0, Normalize(WorldAngle())); }
            set { m_LocalAngle = Normalize(value.z - (parentTransform is null ? 0 : parentTransform.WorldAngle())); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// With worldPositionStays the world position, angle and scale are kept, otherwise the local ones.
        /// The object becomes the last child of its new parent.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float worldAngle = WorldAngle();
            Vector3 worldScale = LossyScale();
            Siblings().Remove(this);
            parentTransform = newParent;
            Siblings().Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = new Vector3(0, 0, worldAngle);
                Vector3 parentScale = newParent is null ? new Vector3(1, 1, 1) : newParent.LossyScale();
                m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Lifecycle.Refresh(gameObject);
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Add(this);
        }

        /// <summary>
        /// Only zAngle is applied and xAngle and yAngle are ignored, while Unity rotates about all
        /// three local axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalAngle = Normalize(m_LocalAngle + zAngle);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return Turn(direction, WorldAngle());
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
            Vector3 local = Turn(scaled, m_LocalAngle) + m_LocalPosition;
            return parentTransform is null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 turned = Turn(local - m_LocalPosition, -m_LocalAngle);
            return new Vector3(turned.x / m_LocalScale.x, turned.y / m_LocalScale.y, turned.z / m_LocalScale.z);
        }

        internal float WorldAngle()
        {
            return m_LocalAngle + (parentTransform is null ? 0 : parentTransform.WorldAngle());
        }

        internal Vector3 LossyScale()
        {
            Vector3 p = parentTransform is null ? new Vector3(1, 1, 1) : parentTransform.LossyScale();
            return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
        }

        /// <summary>
        /// The list this transform sits in: its parent's children, or the scene's roots.
        /// </summary>
        internal List<Transform> Siblings()
        {
            return parentTransform is null ? Host.rootTransforms : parentTransform.children;
        }

        /// <summary>
        /// Hands this transform's place, state and children to a RectTransform (AddComponent&lt;RectTransform&gt;).
        /// </summary>
        internal void MoveTo(Transform other)
        {
            other.owner = owner;
            owner.components[0] = other;
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalAngle = m_LocalAngle;
            other.m_LocalScale = m_LocalScale;
            other.parentTransform = parentTransform;
            other.children = children;
            foreach (Transform child in children) child.parentTransform = other;
            List<Transform> siblings = Siblings();
            siblings[siblings.IndexOf(this)] = other;
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        private static float Normalize(float degrees)
        {
            degrees %= 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }
    }

    /// <summary>
    /// A transform with a size. Anchors are not modelled: the rect is sizeDelta centred on the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); }
        }

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, in world space.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
