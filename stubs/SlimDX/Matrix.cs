// Stand-in for SlimDX's Matrix (the real SlimDX is a native DirectX wrapper that can't be had
// here). Only the members that src/ calls. Row-vector convention, translation in M41-M43, the
// same as System.Numerics.Matrix4x4, to which the math is handed on.
namespace SlimDX
{
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get { return FromNumerics(System.Numerics.Matrix4x4.Identity); }
        }

        public static Matrix Translation(Vector3 amount)
        {
            return FromNumerics(System.Numerics.Matrix4x4.CreateTranslation(amount.X, amount.Y, amount.Z));
        }

        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            return FromNumerics(System.Numerics.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix Transpose(Matrix matrix)
        {
            return FromNumerics(System.Numerics.Matrix4x4.Transpose(matrix.ToNumerics()));
        }

        /// <summary>
        /// Inverts this matrix in place.
        /// </summary>
        public void Invert()
        {
            System.Numerics.Matrix4x4 inverse;
            System.Numerics.Matrix4x4.Invert(ToNumerics(), out inverse);
            this = FromNumerics(inverse);
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            return FromNumerics(left.ToNumerics() * right.ToNumerics());
        }

        internal System.Numerics.Matrix4x4 ToNumerics()
        {
            return new System.Numerics.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                M31, M32, M33, M34, M41, M42, M43, M44);
        }

        private static Matrix FromNumerics(System.Numerics.Matrix4x4 m)
        {
            return new Matrix
            {
                M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14,
                M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24,
                M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34,
                M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44
            };
        }
    }
}
