// Stand-in for the host's SlimDX-based value types (the model editor's PEPlugin assembly, which
// can't be had here): only the members that src/ calls, converting to and from SlimDX's types.
using SlimDX;

namespace PEPlugin.SDX
{
    public class V2
    {
        public float X;
        public float Y;

        public V2()
        {
        }

        public V2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public class V3
    {
        public float X;
        public float Y;
        public float Z;

        public V3()
        {
        }

        public V3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public V3(Vector3 value) : this(value.X, value.Y, value.Z)
        {
        }

        public V3 Clone()
        {
            return new V3(X, Y, Z);
        }

        public static implicit operator Vector3(V3 value)
        {
            return new Vector3(value.X, value.Y, value.Z);
        }

        public static implicit operator V3(Vector3 value)
        {
            return new V3(value);
        }

        public static V3 operator -(V3 left, V3 right)
        {
            return new V3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static bool operator ==(V3 left, V3 right)
        {
            return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
        }

        public static bool operator !=(V3 left, V3 right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            var other = obj as V3;
            return (object)other != null && this == other;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }

    public class M
    {
        private Matrix value;

        public M()
        {
        }

        public M(Matrix value)
        {
            this.value = value;
        }

        public void SetIdentity()
        {
            value = Matrix.Identity;
        }

        public M Clone()
        {
            return new M(value);
        }

        /// <summary>
        /// Inverts this matrix in place.
        /// </summary>
        public void Invert()
        {
            value.Invert();
        }

        public static implicit operator Matrix(M matrix)
        {
            return matrix.value;
        }

        public static implicit operator M(Matrix matrix)
        {
            return new M(matrix);
        }
    }

    /// <summary>
    /// A colour with red, green, blue and alpha parts.
    /// </summary>
    public class C4
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public C4()
        {
        }

        public C4(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }
}
