// Stand-in for UnityEngine.RectTransform (Unity's engine is not here): a Transform with a rectangle laid
// out against its parent's rectangle with real maths. The local position stays the truth: the anchored
// position is the pivot's offset from the anchor point, and when anchors, pivot or size change the
// anchored positions of this rectangle and of the rectangles below it are kept, as Unity keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);

        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { KeepingPositions(() => m_AnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { KeepingPositions(() => m_AnchorMax = value); }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { KeepingPositions(() => m_Pivot = value); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { KeepingPositions(() => m_SizeDelta = value); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 local = localPosition;
                return new Vector2(local.x, local.y) - AnchorPoint();
            }
            set
            {
                Vector2 point = AnchorPoint() + value;
                localPosition = new Vector3(point.x, point.y, localPosition.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                Vector2 position = anchoredPosition;
                sizeDelta = m_SizeDelta - offset;
                anchoredPosition = position + Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                Vector2 position = anchoredPosition;
                sizeDelta = m_SizeDelta + offset;
                anchoredPosition = position + Vector2.Scale(offset, m_Pivot);
            }
        }

        // In this transform's own space, with the pivot at the origin.
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect().size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[i] = size - ParentRect().size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = delta;
        }

        private Rect ParentRect()
        {
            RectTransform parentRect = parent as RectTransform;
            return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // The point of the parent's rectangle that the anchors and the pivot name, in the parent's space.
        private Vector2 AnchorPoint()
        {
            Rect parentRect = ParentRect();
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return parentRect.position + Vector2.Scale(parentRect.size, anchor);
        }

        private void KeepingPositions(Action change)
        {
            List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            change();
            foreach (KeyValuePair<RectTransform, Vector2> pair in kept)
                pair.Key.anchoredPosition = pair.Value;
        }

        // This rectangle first, then the ones below it, parents before children.
        private static void Collect(RectTransform rectTransform, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            kept.Add(new KeyValuePair<RectTransform, Vector2>(rectTransform, rectTransform.anchoredPosition));
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                RectTransform child = rectTransform.GetChild(i) as RectTransform;
                if (child != null)
                    Collect(child, kept);
            }
        }
    }
}
