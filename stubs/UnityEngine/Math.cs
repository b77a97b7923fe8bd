// Stand-in for the Unity engine's maths and transforms (Unity is not rebuilt): vectors, rects and
// transforms with real results; rotations are System.Numerics quaternions, Euler angles turn in
// Z, X, Y order as in the engine.
using System;
using System.Collections.Generic;
using Quaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static implicit operator NVector3(Vector3 v) => new NVector3(v.x, v.y, v.z);
        public static implicit operator Vector3(NVector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString()
        {
            return $"({x:F1}, {y:F1}, {z:F1})";
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        const float Deg = (float)Math.PI / 180;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            // Keeps localPosition, localRotation and localScale, so the world position moves with
            // the new parent; in Unity assigning parent keeps the world position and rotation and
            // adjusts the local values.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.ToWorld(localPosition); }
            set { localPosition = parent == null ? value : parent.FromWorld(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return Euler(rotation); }
            set { rotation = Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return Euler(localRotation); }
            set { localRotation = Euler(value); }
        }

        NVector3 ToWorld(NVector3 point)
        {
            point = NVector3.Transform(point * localScale, localRotation) + (NVector3)localPosition;
            return parent == null ? point : parent.ToWorld(point);
        }

        NVector3 FromWorld(NVector3 point)
        {
            point = parent == null ? point : parent.FromWorld(point);
            return NVector3.Transform(point - (NVector3)localPosition, Quaternion.Inverse(localRotation)) / localScale;
        }

        static Quaternion Euler(Vector3 e)
        {
            return Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg);
        }

        static Vector3 Euler(Quaternion q)
        {
            float x = (float)Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
            float y = (float)Math.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
            float z = (float)Math.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
            return new Vector3((x / Deg + 360) % 360, (y / Deg + 360) % 360, (z / Deg + 360) % 360);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = (worldPosition - position).normalized;
            if (d.magnitude > 0)
            {
                rotation = Euler(new Vector3(-(float)Math.Asin(d.y) / Deg, (float)Math.Atan2(d.x, d.z) / Deg, 0));
            }
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                localRotation *= Euler(eulers);
            }
            else
            {
                rotation = Euler(eulers) * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.CreateFromAxisAngle(NVector3.Normalize(axis), angle * Deg);
            position = point + (Vector3)NVector3.Transform(position - point, turn);
            rotation = turn * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? NVector3.Transform(translation, rotation) : translation;
        }
    }

    /// <summary>
    /// A separate component here, not a Transform, so an object has both and its position lives on
    /// the Transform; in Unity RectTransform derives from Transform and replaces it.
    /// </summary>
    public class RectTransform : Component
    {
        public Rect rect;
        public Vector2 offsetMin, offsetMax;
    }
}
