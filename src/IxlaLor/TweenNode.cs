/*
 * Interpolates a start value toward an end value from a progress ratio and pushes each result to a
 * setter callback. The caller passes the easing function on every Update; a node stores only its
 * endpoints and its callback. The float, Vector2, Vector3 and Color nodes work the same way. The
 * multi-component nodes decide once, in the constructor, which components differ. Each Update
 * recomputes only those components into a reused result buffer. Reset skips the easing function
 * and pushes one endpoint directly.
 */
using System;
using UnityEngine;

namespace IxlaLor
{
    internal abstract class TweenNode
    {
        /// <summary>
        /// Func receives (from, to, ratio) and its return value is what reaches the callback; ratio
        /// is passed through unchecked, so any range clamping is up to the caller or Func.
        /// </summary>
        public abstract void Update(float ratio, Func<float, float, float, float> Func);
        /// <summary>
        /// Pushes to when reversed is true and from otherwise, so a reversed tween starts from its
        /// end value.
        /// </summary>
        public abstract void Reset(bool reversed);
    }

    internal class TweenNodeValue : TweenNode
    {
        private float from;
        private float to;
        private Action<float> callback;

        public TweenNodeValue(float from, float to, Action<float> callback)
        {
            this.from = from;
            this.to = to;
            this.callback = callback;

            // Equal endpoints only log a warning; the node still works, and each Update reports
            // Func(from, from, ratio).
            if (from == to)
                Debug.LogWarning("Tween: from == to");
        }

        public override void Update(float ratio, Func<float, float, float, float> Func)
        {
            // Example: with a linear Func, from 0, to 10 and ratio 0.25, the callback receives
            // 2.5.
            this.callback(Func(this.from, this.to, ratio));
        }

        public override void Reset(bool reversed)
        {
            this.callback(reversed ? this.to : this.from);
        }
    }

    internal class TweenNodeVector2 : TweenNode
    {
        private Vector2 from;
        private Vector2 to;
        private Action<Vector2> callback;
        /// <summary>
        /// Starts equal to from, so components skipped in Update already hold their final value.
        /// </summary>
        private Vector2 result;

        /// <summary>
        /// True when that component differs between from and to; computed once and never updated.
        /// </summary>
        bool x;
        bool y;

        public TweenNodeVector2(Vector2 from, Vector2 to, Action<Vector2> callback)
        {
            this.from = from;
            this.to = to;
            this.callback = callback;
            this.result = from;

            // Example: from (0, 5) to (10, 5) sets x true and y false, so Update only recomputes x
            // and y stays 5.
            this.x = from.x != to.x;
            this.y = from.y != to.y;

            if (!this.x && !this.y)
                Debug.LogWarning("Tween: from == to");
        }

        public override void Update(float ratio, Func<float, float, float, float> Func)
        {
            if (this.x)
            {
                this.result.x = Func(this.from.x, this.to.x, ratio);
            }

            if (this.y)
            {
                this.result.y = Func(this.from.y, this.to.y, ratio);
            }

            // Vector2 is a struct, so the callback gets a copy and cannot change the buffer.
            this.callback(this.result);
        }

        public override void Reset(bool reversed)
        {
            this.callback(reversed ? this.to : this.from);
        }
    }

    internal class TweenNodeVector3 : TweenNode
    {
        private Vector3 from;
        private Vector3 to;
        private Action<Vector3> callback;
        /// <summary>
        /// Reused buffer, seeded with from so that components equal in both endpoints never need
        /// computing.
        /// </summary>
        private Vector3 result;

        bool x;
        bool y;
        bool z;

        public TweenNodeVector3(Vector3 from, Vector3 to, Action<Vector3> callback)
        {
            this.from = from;
            this.to = to;
            this.callback = callback;
            this.result = from;

            this.x = from.x != to.x;
            this.y = from.y != to.y;
            // Each flag gates one Func call per Update, so a tween that only moves z costs a
            // single call.
            this.z = from.z != to.z;

            if (!this.x && !this.y && !this.z)
                Debug.LogWarning("Tween: from == to");
        }

        public override void Update(float ratio, Func<float, float, float, float> Func)
        {
            if (this.x)
            {
                this.result.x = Func(this.from.x, this.to.x, ratio);
            }

            if (this.y)
            {
                this.result.y = Func(this.from.y, this.to.y, ratio);
            }

            if (this.z)
            {
                this.result.z = Func(this.from.z, this.to.z, ratio);
            }

            this.callback(this.result);
        }

        public override void Reset(bool reversed)
        {
            this.callback(reversed ? this.to : this.from);
        }
    }

    internal class TweenNodeColor : TweenNode
    {
        private Color from;
        private Color to;
        private Action<Color> callback;
        private Color result;

        bool r;
        bool g;
        bool b;
        bool a;

        public TweenNodeColor(Color from, Color to, Action<Color> callback)
        {
            this.from = from;
            this.to = to;
            this.callback = callback;
            // Seeded with from; components flagged false keep this value for the whole tween.
            this.result = from;

            this.r = from.r != to.r;
            this.g = from.g != to.g;
            this.b = from.b != to.b;
            // Alpha is tracked like the colour channels, so a fade with fixed r, g, b recomputes
            // only a.
            this.a = from.a != to.a;

            if (!this.r && !this.g && !this.b && !this.a)
                Debug.LogWarning("Tween: from == to");
        }

        public override void Update(float ratio, Func<float, float, float, float> Func)
        {
            if (this.r)
            {
                this.result.r = Func(this.from.r, this.to.r, ratio);
            }

            if (this.g)
            {
                this.result.g = Func(this.from.g, this.to.g, ratio);
            }

            if (this.b)
            {
                this.result.b = Func(this.from.b, this.to.b, ratio);
            }

            if (this.a)
            {
                this.result.a = Func(this.from.a, this.to.a, ratio);
            }

            this.callback(this.result);
        }

        public override void Reset(bool reversed)
        {
            // Pushes the endpoint itself without touching result, but the next Update still
            // rewrites every changing component.
            this.callback(reversed ? this.to : this.from);
        }
    }
}
