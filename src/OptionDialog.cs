/*
 * An options dialog that edits display settings: text encoding, font, text, background and
 * highlight colors, a guide line (on or off, color, thickness, style) and the gap between lines.
 * The caller fills the public fields and shows the form. Load copies the fields into the controls
 * through ResetSetting. After that, the pickers change only the controls and repaint a live
 * preview drawn from the control values. When the form closes with any result other than Cancel,
 * ApplySetting copies the controls back into the fields, which the caller then reads.
 */
using System;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace TextViewer
{
    public partial class OptionDialog : Form
    {
        /// <summary>
        /// Builds the encoding list with an entry for Encoding.Default's code page, under a
        /// localized name, first, and then every encoding the system reports. ResetSetting takes
        /// the first code page match, so the default code page selects that first entry rather than
        /// its duplicate further down. The guide styles are added in a fixed order, and the
        /// handlers read them back by casting items to CustomPen.PenStyle.
        /// </summary>
        public OptionDialog()
        {
            rmLocal = new ResourceManager(this.GetType());

            InitializeComponent();
            pbHowToUSe.Image = (Image)rmLocal.GetObject("help");

            String strDefault = rmLocal.GetString("strDefault");
            EncodingItem ci = new EncodingItem(Encoding.Default.CodePage, strDefault);
            cbEncoding.Items.Add(ci);
            EncodingInfo[] ecInfo = Encoding.GetEncodings();
            foreach (EncodingInfo ein in ecInfo)
            {
                cbEncoding.Items.Add(new EncodingItem(ein.CodePage, ein.DisplayName));
            }
            // These strings name EncodingItem's properties, so they must keep matching CodePage
            // and Name if those are renamed.
            cbEncoding.ValueMember = "CodePage";
            cbEncoding.DisplayMember = "Name";

            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.Solid);
            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.Dot);
            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.Dash);
            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.LongDash);
            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.LongDash2);
            cbGuideLineStyle.Items.Add(CustomPen.PenStyle.Dual);
        }

        /// <summary>
        /// Pushes the public fields into the controls and their dialogs, so every field, including
        /// font, encoding and GuidelinePen, must be set before the form loads. Each color label
        /// also gets its Color in Tag, because ColorLabelPaint unboxes Tag to draw the swatch.
        /// </summary>
        private void ResetSetting(){
            // 폰트 정보
            lblFontInfo.Text = string.Format("{0},{1}", font.Name, font.Size);
            fdMain.Font = font;

            // 글자 색
            lblColor.Text = string.Format("{0}, {1}, {2}", color.R, color.G, color.B);
            cdColor.Color = color;
            lblColor.Tag = color;

            // 배경 색
            lblBGColor.Text = string.Format("{0}, {1}, {2}", bgColor.R, bgColor.G, bgColor.B);
            cdBGColor.Color = bgColor;
            lblBGColor.Tag = bgColor;

            // 하이라이트 색
            lblHighlightColor.Text = string.Format("{0}, {1}, {2}", highlightColor.R, highlightColor.G, highlightColor.B);
            cdHighlight.Color = highlightColor;
            lblHighlightColor.Tag = highlightColor;

            // Encodeing
            for (int i = 0; i < cbEncoding.Items.Count; i++)
            {
                EncodingItem ei = (EncodingItem)cbEncoding.Items[i];
                if (ei.CodePage == this.encoding.CodePage)
                { 
                    cbEncoding.SelectedIndex = i;
                    break;
                }
            }


            // GuideLine
            chkGuideLine.Checked = bGuideline;
            cdGuideLine.Color = GuidelinePen.PenColor;
            lblGuideLineColor.Text = string.Format("{0}, {1}, {2}", this.cdGuideLine.Color.R, this.cdGuideLine.Color.G, this.cdGuideLine.Color.B);
            lblGuideLineColor.Tag = this.GuidelinePen.PenColor;
            // The thickness box allows 1 to 10, and NumericUpDown throws
            // ArgumentOutOfRangeException for a width outside that range.
            udGuideLineThickness.Value = (decimal)this.GuidelinePen.Width;
            // The styles in the list are distinct, so at most one index matches and no break is
            // needed.
            for (int i = 0; i < cbGuideLineStyle.Items.Count; i++)
            {
                if (GuidelinePen.Style == (CustomPen.PenStyle)this.cbGuideLineStyle.Items[i])
                {
                    cbGuideLineStyle.SelectedIndex = i;
                }
            }
            // The gap box runs from 0 to 20 in steps of 0.5 with one decimal place, and a value
            // outside that range throws.
            udLineGap.Value = (decimal)fLineGap;
            // Invalidate only queues a repaint, so the preview paints after this method ends and
            // sees every new control value.
            lblPreview.Invalidate();

        }

        /// <summary>
        /// Reads the colors from the color dialogs, not from the label Tags, and builds a fresh
        /// Encoding from the selected code page. The guide pen is updated property by property
        /// rather than replaced.
        /// </summary>
        private void ApplySetting()
        {
            this.encoding = Encoding.GetEncoding(((EncodingItem)cbEncoding.SelectedItem).CodePage);
            this.font = fdMain.Font;
            this.color = this.cdColor.Color;
            this.bgColor = this.cdBGColor.Color;
            this.highlightColor = this.cdHighlight.Color;
            this.bGuideline = this.chkGuideLine.Checked;
            this.GuidelinePen.PenColor = this.cdGuideLine.Color;
            this.GuidelinePen.Width = (float)udGuideLineThickness.Value;
            this.GuidelinePen.Style = (CustomPen.PenStyle)cbGuideLineStyle.SelectedItem;
            this.fLineGap = (float)udLineGap.Value;
        }

        /// <summary>
        /// Load runs before the first paint, so the color label Tags hold Colors by the time
        /// ColorLabelPaint unboxes them.
        /// </summary>
        private void OptionDialog_Load(object sender, EventArgs e)
        {
            this.ResetSetting();

        }

        /// <summary>
        /// Runs on every close. The fields take the control values unless the close is a Cancel
        /// (Reset or Escape), which hands back the values the dialog started with, whether or not
        /// btnReset_Click has run yet.
        /// </summary>
        private void OptionDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.DialogResult != DialogResult.Cancel)
                this.ApplySetting();

        }

        /// <summary>
        /// Restores the controls from the unchanged fields. The button's DialogResult of Cancel
        /// then closes a modal form, and FormClosed skips applying.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            this.ResetSetting();
        }

        /// <summary>
        /// The button's DialogResult of OK closes the form, and FormClosed applies again, copying
        /// the same control values a second time.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.ApplySetting();
        }

        /// <summary>
        /// Disabling the group box greys out every guide control inside it. The preview repaints so
        /// the guide appears or disappears.
        /// </summary>
        private void chkGuideLine_CheckedChanged(object sender, EventArgs e)
        {
            if (chkGuideLine.Checked == true)
            {
                gbGuidLine.Enabled = true;
            }
            else
            {
                gbGuidLine.Enabled = false;
            }

            this.lblPreview.Invalidate();

        }

        /// <summary>
        /// Owner-draws each style as a sample line in the current thickness and guide color, which
        /// is why those handlers invalidate this combo. The line is inset 5 pixels on each side and
        /// centered vertically; for example, bounds with top 20 and height 16 give y = 28.
        /// </summary>
        private void cbGuideLineStyle_DrawItem(object sender, DrawItemEventArgs e)
        {
            Int32 index = e.Index;
            if (e.Index == -1)
                index = cbGuideLineStyle.SelectedIndex;

            e.DrawBackground();
            e.DrawFocusRectangle();

            CustomPen.PenStyle lps = (CustomPen.PenStyle)cbGuideLineStyle.Items[index];
            CustomPen itemPen = new CustomPen(lps, (float)udGuideLineThickness.Value, cdGuideLine.Color);

            Pen p = itemPen.CreatePen();
            int y = e.Bounds.Top + e.Bounds.Height / 2;
            e.Graphics.DrawLine(p, e.Bounds.Left+ 5, y, e.Bounds.Right - 5, y);
            p.Dispose();
        }

        /// <summary>
        /// The designer wires both udGuideLineThickness and udLineGap to this handler. The combo
        /// repaint matters for thickness, and the preview repaint matters for both.
        /// </summary>
        private void udGuideLineThickness_ValueChanged(object sender, EventArgs e)
        {
            cbGuideLineStyle.Invalidate();
            lblPreview.Invalidate();
        }

        /// <summary>
        /// fdMain itself holds the chosen font, and ApplySetting reads fdMain.Font, so only the
        /// label text needs updating here.
        /// </summary>
        private void lblFontInfo_Click(object sender, EventArgs e)
        {
            if (fdMain.ShowDialog() == DialogResult.OK)
            {
                lblFontInfo.Text = string.Format("{0},{1}", fdMain.Font.Name, fdMain.Font.Size);
                lblPreview.Invalidate();
            }
        }

        /// <summary>
        /// Tag must be updated along with the text, because the swatch is painted from Tag and not
        /// from cdColor.
        /// </summary>
        private void lblColor_Click(object sender, EventArgs e)
        {
            if (cdColor.ShowDialog() == DialogResult.OK)
            {
                lblColor.Text = string.Format("{0}, {1}, {2}", cdColor.Color.R, cdColor.Color.G, cdColor.Color.B);
                lblColor.Tag = cdColor.Color;
                lblPreview.Invalidate();
            }
        }

        private void lblBGColor_Click(object sender, EventArgs e)
        {
            if (cdBGColor.ShowDialog() == DialogResult.OK)
            {
                lblBGColor.Text = string.Format("{0}, {1}, {2}", cdBGColor.Color.R, cdBGColor.Color.G, cdBGColor.Color.B);
                lblBGColor.Tag = cdBGColor.Color;
                lblPreview.Invalidate();
            }
        }

        /// <summary>
        /// The combo is invalidated too, since its items are drawn in the guide color.
        /// </summary>
        private void lblGuideLineColor_Click(object sender, EventArgs e)
        {
            if (cdGuideLine.ShowDialog() == DialogResult.OK)
            {
                lblGuideLineColor.Text = string.Format("{0}, {1}, {2}", cdGuideLine.Color.R, cdGuideLine.Color.G, cdGuideLine.Color.B);
                lblGuideLineColor.Tag = cdGuideLine.Color;
                cbGuideLineStyle.Invalidate();
                lblPreview.Invalidate();
            }
        }


        /// <summary>
        /// Shared painter for the four color labels, replacing the default label drawing. For a
        /// label 20 pixels high, a 16 by 16 swatch goes at (2,2) and the text starts at x = 20, y =
        /// 2.
        /// </summary>
        private void ColorLabelPaint(object sender, PaintEventArgs e)
        {
            Label lbl = (Label)sender;
            Color c = (Color)lbl.Tag;
            e.Graphics.Clear(lbl.BackColor);

            Rectangle r = lbl.ClientRectangle;

            using(Brush b = new SolidBrush(c))
            {
            e.Graphics.FillRectangle(b, 2,2,r.Height - 4, r.Height - 4);
        }

            using(Brush b = new SolidBrush(lbl.ForeColor))
            {
            e.Graphics.DrawString(lbl.Text, lbl.Font, b, r.Height, 2f);
        }

        }

        /// <summary>
        /// Draws the sample from the current control values, not the fields, so unapplied choices
        /// show at once. The lines come from a localized string split on commas.
        /// </summary>
        private void lblPreview_Paint(object sender, PaintEventArgs e)
        {
            StringFormat sf = new StringFormat(StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip);
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;


            e.Graphics.Clear(cdBGColor.Color);

            String strPV = rmLocal.GetString("strPreviewText");
            string[] lines = strPV.Split(',');

            Brush b = new SolidBrush(cdColor.Color);
            Pen p = null;
            if (chkGuideLine.Checked)
            {
                CustomPen.PenStyle lps = (CustomPen.PenStyle)cbGuideLineStyle.SelectedItem;
                p = CustomPen.CreatePen(
                    lps, (float)udGuideLineThickness.Value, cdGuideLine.Color);
            }

            float fMaxWidth = 0f;
            SizeF[] sizes = new SizeF[lines.Length];
            float fHeightSum = 0f;
            float fLineGap = (float)udLineGap.Value;

            for (int i = 0; i < lines.Length; i++)
            {
                // Measuring is limited to the label width, so long lines wrap. Each row's height
                // adds the gap to the text height.
                SizeF size = e.Graphics.MeasureString(lines[i], fdMain.Font, lblPreview.Width, sf);
                if (size.Width > fMaxWidth)
                    fMaxWidth = size.Width;
                sizes[i] = new SizeF(size.Width, size.Height + fLineGap);
                fHeightSum +=sizes[i].Height;                
            }

            
            PointF pf = new PointF((lblPreview.Width - fMaxWidth) / 2, (lblPreview.Height - fHeightSum) / 2);

            for (int i = 0; i < lines.Length; i++)
            { 
                // Only the second line gets the highlight, filled from the row top over the row
                // height minus the gap. No highlight appears if there are fewer than two lines.
                if (i == 1)
                {
                    System.Drawing.RectangleF rf = new RectangleF(pf.X,pf.Y,sizes[i].Width,sizes[i].Height - fLineGap);
                    using(Brush b2 = new SolidBrush(cdHighlight.Color))
                    {
                    e.Graphics.FillRectangle(b2, rf);
                }
                }

                if (chkGuideLine.Checked == true)
                {
                    // The guide lies level a third of a gap above the line's bottom, as in the
                    // viewer. For example, with a gap of 6 it runs 4 below the text bottom.
                    float y = pf.Y + sizes[i].Height - fLineGap * 0.333f;
                    e.Graphics.DrawLine(p, pf.X, y, pf.X + fMaxWidth, y);
                }
                // LineAlignment Center places the text in the middle of the full row, gap
                // included. The text is drawn after the highlight and guide, so it lies on top of
                // them.
                e.Graphics.DrawString(lines[i], fdMain.Font, b, new RectangleF(pf, sizes[i]), sf);
                pf.Y += sizes[i].Height;
            }
            b.Dispose();
            sf.Dispose();

            if(p!=null)
                p.Dispose();
        }

        private void cbGuideLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblPreview.Invalidate();
        }

        private void lblHighlight_Click(object sender, EventArgs e)
        {
            if (cdHighlight.ShowDialog() == DialogResult.OK)
            {
                lblHighlightColor.Text = string.Format("{0}, {1}, {2}", cdHighlight.Color.R, cdHighlight.Color.G, cdHighlight.Color.B);
                lblHighlightColor.Tag = cdHighlight.Color;
                lblPreview.Invalidate();
            }
        }


        /// <summary>
        /// Input and output of the dialog: the caller sets them before showing, and reads them
        /// after a close other than Cancel.
        /// </summary>
        public Encoding encoding;
        public Font font;
        public Color color;
        public Color bgColor;
        public Color highlightColor;
        public Boolean bGuideline;
        public CustomPen GuidelinePen;
        public float fLineGap;

        /// <summary>
        /// Resource manager for this form's type. It supplies the help image and the strings
        /// strDefault and strPreviewText.
        /// </summary>
        private ResourceManager rmLocal;

        /// <summary>
        /// A list item pairing a code page with the text shown in cbEncoding.
        /// </summary>
        public class EncodingItem
        {
            internal EncodingItem(int cp, string n)
            {
                CodePage = cp;
                Name = n;
            }

            public int CodePage { get; set; }
            public string Name { get; set; }            
        }
    }
}
