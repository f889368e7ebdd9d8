// Stand-in for the Unity engine, not a rebuild: vectors, rotations, colours, curves and masks.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize() => this = normalized;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Turns about z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            var half = degrees * Math.PI / 360;
            var s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var turned = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(turned.x, turned.y, turned.z);
        }

        /// <summary>Read back from the turned axes, each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var f = this * Vector3.forward;
                var r = this * Vector3.right;
                var u = this * Vector3.up;
                return new Vector3(Degrees(Math.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
            }
        }

        static float Degrees(double radians) => (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

        /// <summary>A critically damped spring toward the target, the short way round the circle.</summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // The first step wraps the target the short way: from 350 to 10 it becomes 370. Unlike
            // Unity's SmoothDamp, this has no maximum speed, no guard against overshooting, and no
            // floor on smoothTime, so zero gives NaN here. It also uses an exact exponential
            // rather than Unity's approximation.
            target = current + ((target - current) % 360 + 540) % 360 - 180;
            var omega = 2f / smoothTime;
            var offset = current - target;
            var carry = (currentVelocity + omega * offset) * Time.deltaTime;
            var decay = (float)Math.Exp(-omega * Time.deltaTime);
            currentVelocity = (currentVelocity - omega * carry) * decay;
            return target + (offset + carry) * decay;
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) => _keys = keys;

        /// <summary>Straight between the keys, held at the first and last beyond them.</summary>
        public float Evaluate(float time)
        {
            // Unity shapes each segment with the keys' tangents; here segments are straight. The
            // two-key (0,0) to (1,1) curve therefore returns the time itself, such as 0.25 at
            // 0.25.
            if (time <= _keys[0].time) return _keys[0].value;
            for (var i = 1; i < _keys.Length; i++)
            {
                if (time >= _keys[i].time) continue;
                var a = _keys[i - 1];
                var b = _keys[i];
                return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return _keys[_keys.Length - 1].value;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
