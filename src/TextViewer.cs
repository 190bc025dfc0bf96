/*
 * A WinForms user control that shows a file read-only in a RichTextBox, with a toolbar for zoom
 * and for choosing the text encoding. The host calls SetSourceFile. A file ending in .RTF loads as
 * rich text and disables the two encoding buttons. Any other file loads as plain text and leaves
 * them enabled. The loaded path is kept in filePath, and the toolbar handler reuses it to reload
 * the file as plain or Unicode text. Most markup, printing and install members have empty bodies.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Selleno.DraveLio.Common;
using Selleno.DraveLio.Common.Interface.Addin;
using Selleno.DraveLio.Common.Interface.Environment;

namespace TextViewer
{
    /// <summary>
    /// One class serves both as the viewer placed inside a host and as the add-in entry point.
    /// </summary>
    public class TextViewer : UserControl, IInnerBrowser, IAddinClientEntry
    {
        private RichTextBox txtText;
        private ToolBarButton btnZoomIn;
        private ToolBarButton btnZoomOut;
        private ToolBar toolBar;
        private ImageList imageList1;
        private ToolBarButton btnZoom;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton1;
        private ToolBarButton btnText;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays null until a load succeeds; while it is null the two reload buttons do nothing.
        /// </summary>
        private string filePath = null;
        private ToolBarButton btnUniText;

        public TextViewer()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextViewer));
            this.txtText = new System.Windows.Forms.RichTextBox();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.btnZoom = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.btnZoomIn = new System.Windows.Forms.ToolBarButton();
            this.btnZoomOut = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList( this.components );
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.btnText = new System.Windows.Forms.ToolBarButton();
            this.btnUniText = new System.Windows.Forms.ToolBarButton();
            this.SuspendLayout();
            // 
            // txtText
            // 
            this.txtText.AcceptsTab = true;
            this.txtText.AutoSize = true;
            this.txtText.AutoWordSelection = true;
            this.txtText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtText.BulletIndent = 4;
            this.txtText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtText.HideSelection = false;
            this.txtText.Location = new System.Drawing.Point(0, 28);
            this.txtText.Name = "txtText";
            this.txtText.ReadOnly = true;
            this.txtText.Size = new System.Drawing.Size(496, 364);
            this.txtText.TabIndex = 0;
            this.txtText.Text = "";
            // 
            // toolBar
            // 
            this.toolBar.Buttons.AddRange( new System.Windows.Forms.ToolBarButton[] {
                                                                                         this.btnZoom,
                                                                                         this.toolBarButton2,
                                                                                         this.btnZoomIn,
                                                                                         this.btnZoomOut,
                                                                                         this.toolBarButton1,
                                                                                         this.btnText,
                                                                                         this.btnUniText} );
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.imageList1;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(496, 28);
            this.toolBar.TabIndex = 1;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // btnZoom
            // 
            this.btnZoom.ImageIndex = 2;
            this.btnZoom.ToolTipText = "原始大小";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.ImageIndex = 0;
            this.btnZoomIn.ToolTipText = "放大";
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.ImageIndex = 1;
            this.btnZoomOut.ToolTipText = "缩小";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnText
            // 
            this.btnText.ImageIndex = 3;
            this.btnText.ToolTipText = "普通文本方式";
            //
            // btnUniText
            //
            this.btnUniText.ImageIndex = 4;
            this.btnUniText.ToolTipText = "Unicode文本方式";
            // 
            // TextViewer
            // 
            this.Controls.Add( this.txtText );
            this.Controls.Add( this.toolBar );
            this.Name = "TextViewer";
            this.Size = new System.Drawing.Size(496, 392);
            this.ResumeLayout(false);

        }

        #region IInnerBrowser Members

        /// <summary>
        /// The extension is upper-cased before the comparison, so "a.rtf" and "a.RTF" both load as
        /// rich text.
        /// </summary>
        public void SetSourceFile(string filePath)
        {
            try
            {
                String ext = Path.GetExtension(filePath).ToUpper();
                if (ext == ".RTF")
                {
                    txtText.LoadFile(filePath, RichTextBoxStreamType.RichText);
                    btnText.Enabled = btnUniText.Enabled = false;
                }
                else
                {
                    txtText.LoadFile(filePath, RichTextBoxStreamType.PlainText);
                    btnText.Enabled = btnUniText.Enabled = true;
                }
                // Stored only after LoadFile returns, so a failed load keeps the earlier path for
                // the reload buttons.
                this.filePath = filePath;

                // Refreshes the host so it repaints with the new content.
                if (this.Parent != null) 
                    this.Parent.Refresh();
            }
            catch(Exception exp)
            {
                // Load errors are shown to the user and not rethrown, so the caller never sees
                // them.
                MessageBox.Show("无法打开指定文件：" + exp.Message, "文本浏览器", 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// The folder is kept only in Tag; nothing in this class reads it back.
        /// </summary>
        public void SetDeletedDir( string dir )
        {
            this.Tag = dir;
        }
        /// <summary>
        /// Adds this viewer into ctrl, not the reverse, then fills that control.
        /// </summary>
        public void AddControl( Control ctrl )
        {
            ctrl.Controls.Add( this );
            this.Dock = DockStyle.Fill;
            this.Visible = true;
        }
        public void SetVisible( bool visible )
        {
            this.Visible = visible;
        }
        public void PastePicFile( string path, object obj )
        {
        }
        public void PrintFile( string path )
        {
        }
        /// <summary>
        /// Returns false, which matches the empty markup members below.
        /// </summary>
        public bool CanMarkup()
        {
            return false;
        }
        public void EnterMarkupMode( string fileName, string mkPath, string mkName, bool allowMarkup )
        {
        }
        public string ExitMarkupMode()
        {
            return null;
        }
        public void SetDisplayRule( BrowserDisplayRule rule )
        {
        }
        #endregion IInnerBrowser Members

        #region IAddinClientEntry Members

        public void InitBrowser()
        {
        }
        public void Finalize()
        {
        }
        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsNeedPool()
        {
            return true;
        }
        public void Uninstall()
        {
        }
        public void Install()
        {
        }
        public void About()
        {
            MessageBox.Show("插件版本：1.0\r\n插件描述：文本文件浏览器插件" +
                "\r\n开 发 商：示例软件开发有限公司" +
                "\r\n开发时间：2005年9月", "示例软件", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #endregion IAddinClientEntry Members

        /// <summary>
        /// Buttons are matched by reference. A zoom click at its limit matches no branch and only
        /// refreshes.
        /// </summary>
        private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Each click halves or doubles the zoom. RichTextBox only accepts a zoom between 1/64
            // and 64, both left out, so a click that would reach either bound does nothing. For
            // example, five halvings from 1.0 reach 1/32, and a sixth is skipped.
            if (e.Button == btnZoomOut && txtText.ZoomFactor / 2 > 1 / 64f)
                txtText.ZoomFactor = txtText.ZoomFactor /2;
            else if (e.Button == btnZoomIn && txtText.ZoomFactor * 2 < 64)
                txtText.ZoomFactor = txtText.ZoomFactor * 2;
            else if (e.Button == btnZoom)
                txtText.ZoomFactor = 1.0f;
            else if (e.Button == btnText || e.Button == btnUniText)
            {
                // Nothing has been loaded yet, so there is no file to reload.
                if (filePath == null) return;

                try
                {
                    // After an RTF load both buttons are disabled, so a reload here always reads
                    // the file as plain text, either ANSI or Unicode.
                    if (e.Button == btnText)
                        txtText.LoadFile(filePath, RichTextBoxStreamType.PlainText);
                    else
                        txtText.LoadFile(filePath, RichTextBoxStreamType.UnicodePlainText);
                }
                catch(Exception exp)
                {
                    MessageBox.Show("无法打开指定文件：" + exp.Message, "文本浏览器", 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            // Runs after every click, including skipped zoom steps and failed reloads.
            txtText.Refresh();
        }

    }
}
