// Stand-in for the Unity engine: Transform and RectTransform (hierarchy; world position = parent's
// position + localPosition scaled by the parent's scale, no rotation applied; rotation is stored only).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Vector3 m_LocalScale = Vector3.one;
        Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : Unscale(value - m_Parent.position, m_Parent.lossyScale);
        }

        static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
        }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        /// <summary>Stored only (local and world are the same here).</summary>
        public Quaternion rotation { get => m_LocalRotation; set => m_LocalRotation = value; }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves this object under p (null: to the root); worldPositionStays keeps its world position and scale.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || p == this || (p != null && p.IsChildOf(this)))
            {
                return;
            }
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                Runtime.SetScene(gameObject, p.gameObject.m_Scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                m_LocalScale = Unscale(scale, p == null ? Vector3.one : p.lossyScale);
            }
            Runtime.ActivityChanged(gameObject, was);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                cur = next;
            }
            return cur;
        }

        /// <summary>
        /// Adds the offset in world axes. Unity's one-argument Translate moves along the object's
        /// own axes (Space.Self), so the two agree only while rotation is identity.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// Walks a copy of the child list taken when enumeration starts, so every child is still
        /// visited even if children are reparented inside a foreach. Unity's enumerator reads the
        /// live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        internal void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalScale = src.m_LocalScale;
            m_LocalRotation = src.m_LocalRotation;
            if (this is RectTransform r && src is RectTransform s)
            {
                r.sizeDelta = s.sizeDelta;
                r.pivot = s.pivot;
            }
        }

        /// <summary>Gives go a RectTransform in place of its Transform (Unity does this on AddComponent&lt;RectTransform&gt;).</summary>
        internal static void ReplaceWithRect(GameObject go)
        {
            Transform old = go.m_Transform;
            var r = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent };
            r.CopyFrom(old);
            r.m_Children.AddRange(old.m_Children);
            foreach (Transform c in old.m_Children)
            {
                c.m_Parent = r;
            }
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            }
            go.m_Components[0] = r;
            go.m_Transform = r;
            old.m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>localPosition's x and y (anchors are not laid out in this stand-in).</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The local rectangle around the pivot, sized by sizeDelta; setting it sets the size.</summary>
        public Rect rect
        {
            get => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
            // Unity's RectTransform.rect is read-only. This setter exists only here: it keeps the
            // given size in sizeDelta and ignores the rect's x and y.
            set => sizeDelta = value.size;
        }

    }
}
