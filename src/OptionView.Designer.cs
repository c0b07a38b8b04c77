using System.ComponentModel;
using System.Windows.Forms;
namespace ColladaExportPlugin
{
    partial class OptionView
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.CheckBox Language;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。<br/>
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Language = new System.Windows.Forms.CheckBox();
            this.OK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.MatrixDefault = new System.Windows.Forms.RadioButton();
            this.MatrixDecompose = new System.Windows.Forms.RadioButton();
            this.UpperX = new System.Windows.Forms.RadioButton();
            this.UpperY = new System.Windows.Forms.RadioButton();
            this.UpperZ = new System.Windows.Forms.RadioButton();
            this.UpperManual = new System.Windows.Forms.RadioButton();
            this.RotX = new System.Windows.Forms.TextBox();
            this.RotY = new System.Windows.Forms.TextBox();
            this.RotZ = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Language
            // 
            this.Language.AutoSize = true;
            this.Language.Checked = true;
            this.Language.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Language.Location = new System.Drawing.Point(13, 13);
            this.Language.Name = "Language";
            this.Language.Size = new System.Drawing.Size(145, 16);
            this.Language.TabIndex = 0;
            this.Language.Text = "日本語表記をを使用する";
            this.toolTip1.SetToolTip(this.Language, "内部データの名前やIDにpmdで設定されてる日本語名をそのまま使用します。\r\nGoogle SketchUp等の文字化けでエラーが出るツールで読み込む場合はチェックを外してください。");
            this.Language.UseVisualStyleBackColor = true;
            // 
            // OK
            // 
            this.OK.Location = new System.Drawing.Point(135, 231);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 1;
            this.OK.Text = "閉じる";
            this.toolTip1.SetToolTip(this.OK, "オプションウィンドウを閉じると出力を開始します");
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.MatrixDecompose);
            this.groupBox1.Controls.Add(this.MatrixDefault);
            this.groupBox1.Location = new System.Drawing.Point(13, 36);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(196, 71);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ボーン行列の出力方法";
            // 
            // MatrixDefault
            // 
            this.MatrixDefault.AutoSize = true;
            this.MatrixDefault.Checked = true;
            this.MatrixDefault.Location = new System.Drawing.Point(7, 19);
            this.MatrixDefault.Name = "MatrixDefault";
            this.MatrixDefault.Size = new System.Drawing.Size(55, 16);
            this.MatrixDefault.TabIndex = 0;
            this.MatrixDefault.TabStop = true;
            this.MatrixDefault.Text = "Matrix";
            this.toolTip1.SetToolTip(this.MatrixDefault, "4×4行列で出力します。");
            this.MatrixDefault.UseVisualStyleBackColor = true;
            // 
            // MatrixDecompose
            // 
            this.MatrixDecompose.AutoSize = true;
            this.MatrixDecompose.Location = new System.Drawing.Point(7, 42);
            this.MatrixDecompose.Name = "MatrixDecompose";
            this.MatrixDecompose.Size = new System.Drawing.Size(147, 16);
            this.MatrixDecompose.TabIndex = 1;
            this.MatrixDecompose.Text = "Scale/Rotation/Position";
            this.toolTip1.SetToolTip(this.MatrixDecompose, "スケール・座標・回転の3成分に分解して出力します。");
            this.MatrixDecompose.UseVisualStyleBackColor = true;
            // 
            // UpperX
            // 
            this.UpperX.AutoSize = true;
            this.UpperX.Location = new System.Drawing.Point(7, 19);
            this.UpperX.Name = "UpperX";
            this.UpperX.Size = new System.Drawing.Size(42, 16);
            this.UpperX.TabIndex = 0;
            this.UpperX.Text = "X軸";
            this.toolTip1.SetToolTip(this.UpperX, "上軸をX軸にします。");
            this.UpperX.UseVisualStyleBackColor = true;
            this.UpperX.CheckedChanged += new System.EventHandler(this.UpperX_CheckedChanged);
            // 
            // UpperY
            // 
            this.UpperY.AutoSize = true;
            this.UpperY.Checked = true;
            this.UpperY.Location = new System.Drawing.Point(7, 41);
            this.UpperY.Name = "UpperY";
            this.UpperY.Size = new System.Drawing.Size(42, 16);
            this.UpperY.TabIndex = 1;
            this.UpperY.TabStop = true;
            this.UpperY.Text = "Y軸";
            this.toolTip1.SetToolTip(this.UpperY, "上軸をY軸にします。");
            this.UpperY.UseVisualStyleBackColor = true;
            this.UpperY.CheckedChanged += new System.EventHandler(this.UpperY_CheckedChanged);
            // 
            // UpperZ
            // 
            this.UpperZ.AutoSize = true;
            this.UpperZ.Location = new System.Drawing.Point(7, 63);
            this.UpperZ.Name = "UpperZ";
            this.UpperZ.Size = new System.Drawing.Size(42, 16);
            this.UpperZ.TabIndex = 2;
            this.UpperZ.Text = "Z軸";
            this.toolTip1.SetToolTip(this.UpperZ, "上軸をZ軸のします。");
            this.UpperZ.UseVisualStyleBackColor = true;
            this.UpperZ.CheckedChanged += new System.EventHandler(this.UpperZ_CheckedChanged);
            // 
            // UpperManual
            // 
            this.UpperManual.AutoSize = true;
            this.UpperManual.Location = new System.Drawing.Point(7, 85);
            this.UpperManual.Name = "UpperManual";
            this.UpperManual.Size = new System.Drawing.Size(71, 16);
            this.UpperManual.TabIndex = 3;
            this.UpperManual.Text = "手動設定";
            this.toolTip1.SetToolTip(this.UpperManual, "手動で上軸を設定します。\r\nここで設定した値は頂点とボーン行列に合成して出力されます。\r\nBlender等の<up_axis>タグに対応してないツールで読み込む場合に有効です。");
            this.UpperManual.UseVisualStyleBackColor = true;
            this.UpperManual.CheckedChanged += new System.EventHandler(this.UpperManual_CheckedChanged);
            // 
            // RotX
            // 
            this.RotX.Enabled = false;
            this.RotX.Location = new System.Drawing.Point(120, 32);
            this.RotX.Name = "RotX";
            this.RotX.Size = new System.Drawing.Size(53, 19);
            this.RotX.TabIndex = 4;
            this.RotX.Text = "0";
            this.RotX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.RotX, "X軸の回転量");
            // 
            // RotY
            // 
            this.RotY.Enabled = false;
            this.RotY.Location = new System.Drawing.Point(120, 57);
            this.RotY.Name = "RotY";
            this.RotY.Size = new System.Drawing.Size(53, 19);
            this.RotY.TabIndex = 5;
            this.RotY.Text = "0";
            this.RotY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.RotY, "Y軸の回転量");
            // 
            // RotZ
            // 
            this.RotZ.Enabled = false;
            this.RotZ.Location = new System.Drawing.Point(120, 82);
            this.RotZ.Name = "RotZ";
            this.RotZ.Size = new System.Drawing.Size(53, 19);
            this.RotZ.TabIndex = 6;
            this.RotZ.Text = "0";
            this.RotZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.RotZ, "Z軸の回転量");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Enabled = false;
            this.label1.Location = new System.Drawing.Point(118, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "回転量";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.RotZ);
            this.groupBox2.Controls.Add(this.RotY);
            this.groupBox2.Controls.Add(this.RotX);
            this.groupBox2.Controls.Add(this.UpperManual);
            this.groupBox2.Controls.Add(this.UpperZ);
            this.groupBox2.Controls.Add(this.UpperY);
            this.groupBox2.Controls.Add(this.UpperX);
            this.groupBox2.Location = new System.Drawing.Point(13, 113);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(196, 110);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "上軸設定";
            this.toolTip1.SetToolTip(this.groupBox2, "上軸を設定します。\r\nここで設定した値は<up_axis>タグに記述されます。");
            // 
            // OptionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(222, 266);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Language);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OptionView";
            this.Text = "追加設定";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private GroupBox groupBox1;
        private RadioButton MatrixDecompose;
        private RadioButton MatrixDefault;
        private RadioButton UpperX;
        private RadioButton UpperY;
        private RadioButton UpperZ;
        private RadioButton UpperManual;
        private TextBox RotX;
        private TextBox RotY;
        private TextBox RotZ;
        private Label label1;
        private GroupBox groupBox2;
    }
}
