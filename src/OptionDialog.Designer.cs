namespace TextViewer
{
    partial class OptionDialog
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbEncoding = new System.Windows.Forms.ComboBox();
            this.lblFontInfo = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.lblBGColor = new System.Windows.Forms.Label();
            this.fdMain = new System.Windows.Forms.FontDialog();
            this.cdColor = new System.Windows.Forms.ColorDialog();
            this.cdBGColor = new System.Windows.Forms.ColorDialog();
            this.lblPreview = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.chkGuideLine = new System.Windows.Forms.CheckBox();
            this.gbGuidLine = new System.Windows.Forms.GroupBox();
            this.cbGuideLineStyle = new System.Windows.Forms.ComboBox();
            this.udGuideLineThickness = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblGuideLineColor = new System.Windows.Forms.Label();
            this.cdGuideLine = new System.Windows.Forms.ColorDialog();
            this.label8 = new System.Windows.Forms.Label();
            this.udLineGap = new System.Windows.Forms.NumericUpDown();
            this.pbHowToUSe = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.gbTextAppearance = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.lblHighlightColor = new System.Windows.Forms.Label();
            this.gbLineAppearance = new System.Windows.Forms.GroupBox();
            this.cdHighlight = new System.Windows.Forms.ColorDialog();
            this.gbGuidLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udGuideLineThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLineGap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHowToUSe)).BeginInit();
            this.gbTextAppearance.SuspendLayout();
            this.gbLineAppearance.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cbEncoding
            // 
            resources.ApplyResources(this.cbEncoding, "cbEncoding");
            this.cbEncoding.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbEncoding.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEncoding.FormattingEnabled = true;
            this.cbEncoding.Name = "cbEncoding";
            // 
            // lblFontInfo
            // 
            resources.ApplyResources(this.lblFontInfo, "lblFontInfo");
            this.lblFontInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFontInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFontInfo.Name = "lblFontInfo";
            this.lblFontInfo.Click += new System.EventHandler(this.lblFontInfo_Click);
            // 
            // lblColor
            // 
            resources.ApplyResources(this.lblColor, "lblColor");
            this.lblColor.BackColor = System.Drawing.Color.White;
            this.lblColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblColor.Name = "lblColor";
            this.lblColor.Click += new System.EventHandler(this.lblColor_Click);
            this.lblColor.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorLabelPaint);
            // 
            // lblBGColor
            // 
            resources.ApplyResources(this.lblBGColor, "lblBGColor");
            this.lblBGColor.BackColor = System.Drawing.Color.White;
            this.lblBGColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblBGColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblBGColor.Name = "lblBGColor";
            this.lblBGColor.Click += new System.EventHandler(this.lblBGColor_Click);
            this.lblBGColor.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorLabelPaint);
            // 
            // cdColor
            // 
            this.cdColor.AnyColor = true;
            // 
            // cdBGColor
            // 
            this.cdBGColor.AnyColor = true;
            // 
            // lblPreview
            // 
            resources.ApplyResources(this.lblPreview, "lblPreview");
            this.lblPreview.BackColor = System.Drawing.Color.White;
            this.lblPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblPreview.Name = "lblPreview";
            this.lblPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.lblPreview_Paint);
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // chkGuideLine
            // 
            resources.ApplyResources(this.chkGuideLine, "chkGuideLine");
            this.chkGuideLine.Name = "chkGuideLine";
            this.chkGuideLine.UseVisualStyleBackColor = true;
            this.chkGuideLine.CheckedChanged += new System.EventHandler(this.chkGuideLine_CheckedChanged);
            // 
            // gbGuidLine
            // 
            resources.ApplyResources(this.gbGuidLine, "gbGuidLine");
            this.gbGuidLine.Controls.Add(this.cbGuideLineStyle);
            this.gbGuidLine.Controls.Add(this.udGuideLineThickness);
            this.gbGuidLine.Controls.Add(this.label7);
            this.gbGuidLine.Controls.Add(this.label6);
            this.gbGuidLine.Controls.Add(this.label5);
            this.gbGuidLine.Controls.Add(this.lblGuideLineColor);
            this.gbGuidLine.Name = "gbGuidLine";
            this.gbGuidLine.TabStop = false;
            // 
            // cbGuideLineStyle
            // 
            resources.ApplyResources(this.cbGuideLineStyle, "cbGuideLineStyle");
            this.cbGuideLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbGuideLineStyle.DropDownHeight = 130;
            this.cbGuideLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGuideLineStyle.Name = "cbGuideLineStyle";
            this.cbGuideLineStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbGuideLineStyle_DrawItem);
            this.cbGuideLineStyle.SelectedIndexChanged += new System.EventHandler(this.cbGuideLineStyle_SelectedIndexChanged);
            // 
            // udGuideLineThickness
            // 
            resources.ApplyResources(this.udGuideLineThickness, "udGuideLineThickness");
            this.udGuideLineThickness.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.udGuideLineThickness.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.udGuideLineThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udGuideLineThickness.Name = "udGuideLineThickness";
            this.udGuideLineThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udGuideLineThickness.ValueChanged += new System.EventHandler(this.udGuideLineThickness_ValueChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lblGuideLineColor
            // 
            resources.ApplyResources(this.lblGuideLineColor, "lblGuideLineColor");
            this.lblGuideLineColor.BackColor = System.Drawing.Color.White;
            this.lblGuideLineColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblGuideLineColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblGuideLineColor.Name = "lblGuideLineColor";
            this.lblGuideLineColor.Click += new System.EventHandler(this.lblGuideLineColor_Click);
            this.lblGuideLineColor.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorLabelPaint);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // udLineGap
            // 
            resources.ApplyResources(this.udLineGap, "udLineGap");
            this.udLineGap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.udLineGap.DecimalPlaces = 1;
            this.udLineGap.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.udLineGap.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.udLineGap.Name = "udLineGap";
            this.udLineGap.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.udLineGap.ValueChanged += new System.EventHandler(this.udGuideLineThickness_ValueChanged);
            // 
            // pbHowToUSe
            // 
            resources.ApplyResources(this.pbHowToUSe, "pbHowToUSe");
            this.pbHowToUSe.Name = "pbHowToUSe";
            this.pbHowToUSe.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // gbTextAppearance
            // 
            resources.ApplyResources(this.gbTextAppearance, "gbTextAppearance");
            this.gbTextAppearance.Controls.Add(this.label3);
            this.gbTextAppearance.Controls.Add(this.label2);
            this.gbTextAppearance.Controls.Add(this.label11);
            this.gbTextAppearance.Controls.Add(this.label4);
            this.gbTextAppearance.Controls.Add(this.lblFontInfo);
            this.gbTextAppearance.Controls.Add(this.lblColor);
            this.gbTextAppearance.Controls.Add(this.lblHighlightColor);
            this.gbTextAppearance.Controls.Add(this.lblBGColor);
            this.gbTextAppearance.Name = "gbTextAppearance";
            this.gbTextAppearance.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.label11.Click += new System.EventHandler(this.lblHighlight_Click);
            // 
            // lblHighlightColor
            // 
            resources.ApplyResources(this.lblHighlightColor, "lblHighlightColor");
            this.lblHighlightColor.BackColor = System.Drawing.Color.White;
            this.lblHighlightColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHighlightColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblHighlightColor.Name = "lblHighlightColor";
            this.lblHighlightColor.Click += new System.EventHandler(this.lblHighlight_Click);
            this.lblHighlightColor.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorLabelPaint);
            // 
            // gbLineAppearance
            // 
            resources.ApplyResources(this.gbLineAppearance, "gbLineAppearance");
            this.gbLineAppearance.Controls.Add(this.chkGuideLine);
            this.gbLineAppearance.Controls.Add(this.label8);
            this.gbLineAppearance.Controls.Add(this.udLineGap);
            this.gbLineAppearance.Controls.Add(this.gbGuidLine);
            this.gbLineAppearance.Name = "gbLineAppearance";
            this.gbLineAppearance.TabStop = false;
            // 
            // OptionDialog
            // 
            this.AcceptButton = this.btnApply;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnReset;
            this.Controls.Add(this.gbLineAppearance);
            this.Controls.Add(this.gbTextAppearance);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.pbHowToUSe);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.lblPreview);
            this.Controls.Add(this.cbEncoding);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OptionDialog_FormClosed);
            this.Load += new System.EventHandler(this.OptionDialog_Load);
            this.gbGuidLine.ResumeLayout(false);
            this.gbGuidLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udGuideLineThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLineGap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHowToUSe)).EndInit();
            this.gbTextAppearance.ResumeLayout(false);
            this.gbTextAppearance.PerformLayout();
            this.gbLineAppearance.ResumeLayout(false);
            this.gbLineAppearance.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbEncoding;
        private System.Windows.Forms.Label lblFontInfo;
        private System.Windows.Forms.Label lblColor;
        private System.Windows.Forms.Label lblBGColor;
        private System.Windows.Forms.FontDialog fdMain;
        private System.Windows.Forms.ColorDialog cdColor;
        private System.Windows.Forms.ColorDialog cdBGColor;
        private System.Windows.Forms.Label lblPreview;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.CheckBox chkGuideLine;
        private System.Windows.Forms.GroupBox gbGuidLine;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblGuideLineColor;
        private System.Windows.Forms.ColorDialog cdGuideLine;
        private System.Windows.Forms.ComboBox cbGuideLineStyle;
        private System.Windows.Forms.NumericUpDown udGuideLineThickness;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown udLineGap;
        private System.Windows.Forms.PictureBox pbHowToUSe;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox gbTextAppearance;
        private System.Windows.Forms.GroupBox gbLineAppearance;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblHighlightColor;
        private System.Windows.Forms.ColorDialog cdHighlight;
    }
}
