// Stand-in for SlimDX's Vector3 (the real SlimDX is a native DirectX wrapper that can't be had
// here). Only the members that src/ calls; the math is handed on to System.Numerics.
namespace SlimDX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(float value) : this(value, value, value)
        {
        }

        public static Vector3 Zero
        {
            get { return new Vector3(0f); }
        }

        public void Normalize()
        {
            var normal = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(X, Y, Z));
            X = normal.X;
            Y = normal.Y;
            Z = normal.Z;
        }

        /// <summary>
        /// Multiplies the row vector (x, y, z, 1) by the matrix and divides by w.
        /// </summary>
        public static Vector3 TransformCoordinate(Vector3 coordinate, Matrix transform)
        {
            var result = System.Numerics.Vector4.Transform(
                new System.Numerics.Vector4(coordinate.X, coordinate.Y, coordinate.Z, 1f), transform.ToNumerics());
            return new Vector3(result.X / result.W, result.Y / result.W, result.Z / result.W);
        }

        public static bool operator ==(Vector3 left, Vector3 right)
        {
            return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
        }

        public static bool operator !=(Vector3 left, Vector3 right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }
}
