/*
 * Collects export options from a dialog: the up axis, a manual rotation in degrees, the
 * bone-matrix style and a language checkbox. Radio-button handlers set Axis and switch the
 * rotation fields on or off. The OK handler checks the rotation, converts it and picks the matrix
 * type before closing. If the form closes any other way, Matrix keeps Default and Rotation stays
 * identity.
 */
using System;
using System.Windows.Forms;

namespace ColladaExportPlugin
{
    public partial class OptionView : Form
    {
        public UpperAxis Axis { get; private set; }
        public SlimDX.Matrix Rotation { get; private set; }

        public SlimDX.Vector3 Angle { get; private set; }
        public MatrixType Matrix { get; private set; }

        public bool LanguageEnabled
        {
            get { return this.Language.Checked; }
        }

        public OptionView()
        {
            InitializeComponent();
            // The Y axis matches the radio button that is checked at startup.
            this.Axis = UpperAxis.Y;
            this.Rotation = SlimDX.Matrix.Identity;
        }

        private void OK_Click(object sender, EventArgs e)
        {
            if (this.UpperManual.Checked)
            {
                float x = 0;
                float y = 0;
                float z = 0;
                // A value that fails to parse shows a warning and returns without closing. Angle
                // and Rotation then keep their earlier values.
                if (!(float.TryParse(this.RotX.Text, out x) && float.TryParse(this.RotY.Text, out y) && float.TryParse(this.RotZ.Text, out z)))
                {
                    MessageBox.Show("回転量のいずれかに不正な値が設定されてます。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                this.Angle = new SlimDX.Vector3(x, y, z);
                // Y is the yaw, X is the pitch and Z is the roll, each turned from degrees to
                // radians. For example, 90 gives about 1.5708.
                this.Rotation = SlimDX.Matrix.RotationYawPitchRoll(Utils.ToRadians(y), Utils.ToRadians(x), Utils.ToRadians(z));
            }

            if (this.MatrixDefault.Checked)
            {
                this.Matrix = MatrixType.Default;
            }
            else
            {
                this.Matrix = MatrixType.Decompose;
            }
            this.Close();
        }

        private void UpperManual_CheckedChanged(object sender, EventArgs e)
        {
            this.RotX.Enabled = this.RotY.Enabled = this.RotZ.Enabled = label1.Enabled = true;
            // In manual mode the reported axis stays Y, and the typed rotation is applied through
            // Rotation instead.
            this.Axis = UpperAxis.Y;
        }

        private void UpperX_CheckedChanged(object sender, EventArgs e)
        {
            this.RotX.Enabled = this.RotY.Enabled = this.RotZ.Enabled = label1.Enabled = false;
            this.Axis = UpperAxis.X;
        }

        private void UpperY_CheckedChanged(object sender, EventArgs e)
        {
            this.RotX.Enabled = this.RotY.Enabled = this.RotZ.Enabled = label1.Enabled = false;
            this.Axis = UpperAxis.Y;
        }

        private void UpperZ_CheckedChanged(object sender, EventArgs e)
        {
            this.RotX.Enabled = this.RotY.Enabled = this.RotZ.Enabled = label1.Enabled = false;
            this.Axis = UpperAxis.Z;
        }
    }
}
