// A plain stand-in of the Unity engine that runs these scripts outside Unity:
// vectors, rotations, colours, time, input and random numbers.
using System;

namespace UnityEngine;

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 one { get { return new Vector3(1, 1, 1); } }

    internal float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : new Vector3(); } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    public static float Angle(Vector3 from, Vector3 to) {
        return (float)(Math.Acos(Quaternion.Clamp(Dot(from.normalized, to.normalized))) * 180 / Math.PI);
    }

    public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
        float wa, wb, ma = a.magnitude, mb = b.magnitude;
        t = Math.Max(0, Math.Min(1, t));
        Quaternion.Weights(Dot(a.normalized, b.normalized), t, out wa, out wb);
        return (a.normalized * wa + b.normalized * wb) * (ma + (mb - ma) * t);
    }

    public override string ToString() {
        return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }
}

public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
        return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                              a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                              a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                              a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(r.x, r.y, r.z);
    }

    public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

    // Turns about y to the heading, then about x to the pitch; up stays up.
    public static Quaternion LookRotation(Vector3 forward) {
        Vector3 f = forward.normalized;
        return Axis(0, 1, 0, Math.Atan2(f.x, f.z)) * Axis(1, 0, 0, -Math.Asin(Clamp(f.y)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
        float wa, wb, d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, s = d < 0 ? -1 : 1;
        Weights(d * s, Math.Max(0, Math.Min(1, t)), out wa, out wb);
        wb *= s;
        return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    static Quaternion Axis(float x, float y, float z, double angle) {
        float s = (float)Math.Sin(angle / 2);
        return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(angle / 2));
    }

    internal static double Clamp(double cos) { return Math.Max(-1, Math.Min(1, cos)); }

    // The weights of a spherical blend of two unit vectors whose angle has this cosine.
    internal static void Weights(double cos, float t, out float wa, out float wb) {
        double angle = Math.Acos(Clamp(cos)), s = Math.Sin(angle);
        wa = s < 1e-5 ? 1 - t : (float)(Math.Sin((1 - t) * angle) / s);
        wb = s < 1e-5 ? t : (float)(Math.Sin(t * angle) / s);
    }
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

public static class Time {
    /// <summary>
    /// deltaTime is a fixed 0.02 s in this stub, whereas Unity's follows each frame's real length;
    /// time below is just frames times 0.02, so 50 frames make 1 s.
    /// </summary>
    public static readonly float deltaTime = 0.02f;

    public static float time { get { return Engine.frame * deltaTime; } }
}

public static class Input {
    // Held by the host.
    public static float horizontal, vertical;
    public static bool anyKeyDown;

    public static float GetAxis(string axisName) {
        // An unknown axis name gives 0 in this stub, whereas Unity throws for an axis that is not
        // set up.
        return axisName == "Horizontal" ? horizontal : axisName == "Vertical" ? vertical : 0;
    }
}

public static class Random {
    static readonly System.Random numbers = new System.Random();

    public static int Range(int min, int max) { return numbers.Next(min, max); }

    public static float Range(float min, float max) { return min + (float)numbers.NextDouble() * (max - min); }
}
