/*
 * Pan-and-zoom state for viewing a fixed field rectangle. The view is the unscaled visible
 * rectangle, and scale, kept between 1 and 3, multiplies its size to give the part of the field
 * actually shown. Setting the scale or shifting re-clamps the view so the scaled area stays inside
 * the field. The conversion methods map points and rects between field and view coordinates using
 * the scaled view.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    [Serializable]
    public class Viewport
    {
        private static readonly float minScale = 1;
        private static readonly float maxScale = 3;
        [SerializeField]
        private float scale = 1;
        [SerializeField]
        private Rect view = new Rect(-500, 500, 1000, 1000);

        private Rect field;

        public Rect Field
        {
            get
            {
                return field;
            }
        }

        public float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                // Clamped to 1..3, then the position is re-clamped, since a larger scale covers
                // more of the field.
                scale = Mathf.Clamp(value, minScale, maxScale);
                ClampPosition();
            }
        }

        public Rect View
        {
            get
            {
                return view;
            }
        }

        public Viewport(Rect inField)
        {
            field = inField;
        }

        public Vector2 ScaledSize
        {
            get
            {
                // A larger scale shows more of the field; for example, a 1000 by 1000 view at
                // scale 2 covers 2000 by 2000.
                return view.size * scale;
            }
        }

        public Vector2 Size
        {
            get
            {
                return view.size;
            }
            set
            {
                // Resizes around the current center; the position is not re-clamped.
                var center = view.center;
                view.size = value;
                view.center = center;
            }
        }

        public Rect ScaledView
        {
            get
            {
                Rect result = View;
                var center = result.center;
                result.size = ScaledSize;
                result.center = center;
                return result;
            }
        }

        public void Shift(Vector2 distance)
        {
            // The offset is multiplied by scale, so a shift moves the same fraction of the shown
            // area at any zoom.
            view.center = view.center + distance * scale;
            ClampPosition();
        }

        void ClampPosition()
        {
            var center = view.center;
            var scaledSize = ScaledSize * 0.5f;
            var halfFieldWidth = Field.size.x * 0.5f;
            // The clamp range is symmetric about zero on each axis. For example, a 4000-wide field
            // (half 2000) and a 1000-wide view at scale 2 (half 1000) keep center.x within
            // -1000..1000.
            if (scaledSize.x <= halfFieldWidth)
            {
                center.x = Mathf.Clamp(center.x, -halfFieldWidth + scaledSize.x, halfFieldWidth - scaledSize.x);
            }
            else
            {
                // If the scaled area is wider than the field, the view is centered on the field on
                // that axis.
                center.x = field.center.x;
            }

            var halfFieldHeight = Field.size.y * 0.5f;
            if (scaledSize.y <= halfFieldHeight)
            {
                center.y = Mathf.Clamp(center.y, -halfFieldHeight + scaledSize.y, halfFieldHeight - scaledSize.y);
            }
            else
            {
                center.y = field.center.y;
            }
            view.center = center;
        }

        public Vector2 ViewVector(Vector2 vector)
        {
            Rect scaledView = ScaledView;
            // Gives the point's position as a fraction of the scaled view. For example, a scaled
            // view at (-1000,-1000) sized 2000 maps (0,0) to (0.5,0.5).
            Vector2 localHostPosition = vector - scaledView.position;
            return new Vector2(localHostPosition.x / scaledView.width, localHostPosition.y / scaledView.height);
        }

        public Vector2 FieldVector(Vector2 viewVector)
        {
            Rect scaledView = ScaledView;
            Rect localView = View;
            localView.position = Vector2.zero;
            // A view point is normalized by View.size and then mapped onto the scaled view. For
            // example, with View.size 1000, scale 2 and the scaled view at (-1000,-1000),
            // (500,500) gives (0,0).
            Vector2 normalizedView = new Vector2(viewVector.x / localView.size.x, viewVector.y / localView.size.y);
            return Vector2.Scale(scaledView.size, normalizedView) + scaledView.position;
        }

        public Rect ViewRect(Rect position)
        {
            Vector2 viewPosition = ViewVector(position.center);
            Rect result = new Rect(position);
            // The center goes from field fraction to view units via View.size, and the size is
            // divided by scale; a 100-wide rect at scale 2 becomes 50 wide.
            result.center = Vector2.Scale(View.size, viewPosition);
            var center = result.center;
            result.size /= Scale;
            result.center = center;
            return result;
        }

        public Rect ToView(Rect global)
        {
            return ViewRect(global);
        }

        public void CenterView()
        {
            // Moves to the field center without clamping.
            view.center = Field.center;
        }
    }
}
