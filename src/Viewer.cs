/*
 * A Windows Forms window that loads a whole text file into memory, decodes it into lines and hands
 * them to a paged TextView for display. Opening a file from the dialog, by drag and drop, from a
 * bookmark or from the startup argument all go through OpenFile, then ReadFile, then UpdateText.
 * OpenFile also restores the saved page anchor and encoding from the ViewerSetting history. Page
 * changes raised by the view fan out to the track bar, the page number box, the labels and the
 * history record, and the settings are saved on close. Timers auto-hide the top button panel and
 * the page number box, and repeat Prev/Next while a button is held.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace TextViewer
{
    /// <summary>
    /// Main form. It owns the single ViewerSetting instance and the raw bytes of the open file, and
    /// it routes keyboard, mouse-wheel, click and context-menu input into page moves on mainView.
    /// </summary>
    public class Viewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Localized strings looked up by key for the message boxes, such as the reopen-last-file
        /// prompt and the find restart prompts.
        /// </summary>
        private readonly ResourceManager    rmLocal;

        private TextView mainView;
        private System.Windows.Forms.Button btnOption;
        private Button btnOpen;
        private OpenFileDialog ofdOpen;
        private CustomTrackBar tbPage;
        private Panel panelControl;
        private Button btnBookmark;
        private ToolTip ttControls;

        /// <summary>
        /// Parameterless callback type used for the click areas; it is bound to mainView.FirePageUp
        /// or mainView.FirePageDown.
        /// </summary>
        internal delegate void SimpleHandler();

        /// <summary>
        /// Ticks left before the button panel hides. timerPanelHide ticks every 200 ms, so the
        /// starting value of 5 gives about one second with the cursor away from the panel.
        /// </summary>
        int panelHideCountDown = 5;
        private System.Windows.Forms.Timer timerPanelHide;
        private System.Windows.Forms.Panel panelStatus;
        private System.Windows.Forms.Label lblPages;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.NumericUpDown udPage;
        private System.Windows.Forms.Label lblPageDisplay;
        private System.Windows.Forms.Timer timerEditHide;
        private System.Windows.Forms.Timer timerRepeater;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.Panel panelFind;
        private System.Windows.Forms.Button btnFindNext;
        private System.Windows.Forms.Button btnFindPrev;
        private System.Windows.Forms.TextBox tbFind;

        // PageUp / PageDown area
        private RectangleF[]    EventAreas;
        /// <summary>
        /// Runs in parallel with EventAreas: the handler at index i fires when a left mouse press
        /// lands in the rectangle at index i.
        /// </summary>
        private SimpleHandler[] EventAreaHandlers;
        /// <summary>
        /// Width of the left and right click strips and height of the top and bottom strips, in
        /// mainView client pixels. UpdateEventAreas must be called again after this changes.
        /// </summary>
        public  SizeF           EventAreaSize { get; set; }

        /// <summary>
        /// Encoding used for files that have no history record, taken from the saved global setting
        /// by code page.
        /// </summary>
        private Encoding    defaultEncoding;
        /// <summary>
        /// Encoding currently used to decode FileData. It is passed to the StreamReader in
        /// UpdateText, where a byte order mark can override it.
        /// </summary>
        private Encoding    textEncoding;
        private ViewerSetting   setting;
        /// <summary>
        /// Full path of the open file. The constructor sets it from the startup argument, and it is
        /// the key used for history and bookmarks.
        /// </summary>
        private string          currentFilePath;

        /// <summary>
        /// Whole contents of the open file as raw bytes. They are kept so the text can be decoded
        /// again under another encoding without reading the file a second time.
        /// </summary>
        private byte[] FileData;
        
        /// <summary>
        /// Client size as of the last page recalculation. Comparing against it stops a repeated
        /// recalculation when the size did not change.
        /// </summary>
        Size UpdatedSize;
        /// <summary>
        /// True between ResizeBegin and ResizeEnd, so a drag resize lays out pages once at the end
        /// instead of on every size step.
        /// </summary>
        bool bResizing;

        /// <summary>
        /// Disposes the designer container, which holds the tooltip and the three timers.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Viewer));
            this.btnOption = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.ofdOpen = new System.Windows.Forms.OpenFileDialog();
            this.panelControl = new System.Windows.Forms.Panel();
            this.btnFind = new System.Windows.Forms.Button();
            this.btnBookmark = new System.Windows.Forms.Button();
            this.ttControls = new System.Windows.Forms.ToolTip(this.components);
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.tbFind = new System.Windows.Forms.TextBox();
            this.tbPage = new TextViewer.CustomTrackBar();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.udPage = new System.Windows.Forms.NumericUpDown();
            this.lblPages = new System.Windows.Forms.Label();
            this.lblPageDisplay = new System.Windows.Forms.Label();
            this.panelFind = new System.Windows.Forms.Panel();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.btnFindPrev = new System.Windows.Forms.Button();
            this.timerPanelHide = new System.Windows.Forms.Timer(this.components);
            this.timerEditHide = new System.Windows.Forms.Timer(this.components);
            this.timerRepeater = new System.Windows.Forms.Timer(this.components);
            this.mainView = new TextViewer.TextView();
            this.panelControl.SuspendLayout();
            this.panelStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPage)).BeginInit();
            this.panelFind.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOption
            // 
            resources.ApplyResources(this.btnOption, "btnOption");
            this.btnOption.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnOption.FlatAppearance.BorderSize = 0;
            this.btnOption.Image = global::TextViewer.Properties.Resources.cog;
            this.btnOption.Name = "btnOption";
            this.btnOption.TabStop = false;
            this.btnOption.Tag = global::TextViewer.Properties.Resources.cog;
            this.ttControls.SetToolTip(this.btnOption, resources.GetString("btnOption.ToolTip"));
            this.btnOption.UseVisualStyleBackColor = true;
            this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
            this.btnOption.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnOption.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnOpen.FlatAppearance.BorderSize = 0;
            this.btnOpen.Image = global::TextViewer.Properties.Resources.document;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.TabStop = false;
            this.btnOpen.Tag = global::TextViewer.Properties.Resources.document;
            this.ttControls.SetToolTip(this.btnOpen, resources.GetString("btnOpen.ToolTip"));
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            this.btnOpen.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnOpen.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // ofdOpen
            // 
            this.ofdOpen.AddExtension = false;
            this.ofdOpen.DefaultExt = "txt";
            resources.ApplyResources(this.ofdOpen, "ofdOpen");
            this.ofdOpen.ReadOnlyChecked = true;
            this.ofdOpen.RestoreDirectory = true;
            this.ofdOpen.ShowReadOnly = true;
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.BackColor = System.Drawing.SystemColors.Window;
            this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelControl.Controls.Add(this.btnOption);
            this.panelControl.Controls.Add(this.btnOpen);
            this.panelControl.Controls.Add(this.btnFind);
            this.panelControl.Controls.Add(this.btnBookmark);
            this.panelControl.Name = "panelControl";
            this.panelControl.VisibleChanged += new System.EventHandler(this.panelControl_VisibleChanged);
            // 
            // btnFind
            // 
            resources.ApplyResources(this.btnFind, "btnFind");
            this.btnFind.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnFind.FlatAppearance.BorderSize = 0;
            this.btnFind.Image = global::TextViewer.Properties.Resources.magnifying_glass;
            this.btnFind.Name = "btnFind";
            this.btnFind.TabStop = false;
            this.btnFind.Tag = global::TextViewer.Properties.Resources.magnifying_glass;
            this.ttControls.SetToolTip(this.btnFind, resources.GetString("btnFind.ToolTip"));
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btn_FindClick);
            this.btnFind.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnFind.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // btnBookmark
            // 
            resources.ApplyResources(this.btnBookmark, "btnBookmark");
            this.btnBookmark.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnBookmark.FlatAppearance.BorderSize = 0;
            this.btnBookmark.Image = global::TextViewer.Properties.Resources.bookmark;
            this.btnBookmark.Name = "btnBookmark";
            this.btnBookmark.TabStop = false;
            this.btnBookmark.Tag = global::TextViewer.Properties.Resources.bookmark;
            this.ttControls.SetToolTip(this.btnBookmark, resources.GetString("btnBookmark.ToolTip"));
            this.btnBookmark.UseVisualStyleBackColor = true;
            this.btnBookmark.Click += new System.EventHandler(this.btnBookmark_Click);
            this.btnBookmark.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnBookmark.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // ttControls
            // 
            this.ttControls.AutoPopDelay = 2000;
            this.ttControls.InitialDelay = 500;
            this.ttControls.ReshowDelay = 500;
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.BackColor = System.Drawing.SystemColors.Window;
            this.btnNext.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnNext.FlatAppearance.BorderSize = 0;
            this.btnNext.Image = global::TextViewer.Properties.Resources.arrow_right;
            this.btnNext.Name = "btnNext";
            this.btnNext.TabStop = false;
            this.btnNext.Tag = global::TextViewer.Properties.Resources.arrow_right;
            this.ttControls.SetToolTip(this.btnNext, resources.GetString("btnNext.ToolTip"));
            this.btnNext.UseMnemonic = false;
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.btnNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseDown);
            this.btnNext.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnNext.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            this.btnNext.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseUp);
            // 
            // btnPrev
            // 
            this.btnPrev.BackColor = System.Drawing.SystemColors.Window;
            this.btnPrev.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnPrev.FlatAppearance.BorderSize = 0;
            this.btnPrev.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Silver;
            this.btnPrev.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            resources.ApplyResources(this.btnPrev, "btnPrev");
            this.btnPrev.Image = global::TextViewer.Properties.Resources.arrow_left;
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.TabStop = false;
            this.btnPrev.Tag = global::TextViewer.Properties.Resources.arrow_left;
            this.ttControls.SetToolTip(this.btnPrev, resources.GetString("btnPrev.ToolTip"));
            this.btnPrev.UseMnemonic = false;
            this.btnPrev.UseVisualStyleBackColor = false;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            this.btnPrev.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPrev_MouseDown);
            this.btnPrev.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnPrev.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            this.btnPrev.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPrev_MouseUp);
            // 
            // tbFind
            // 
            resources.ApplyResources(this.tbFind, "tbFind");
            this.tbFind.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbFind.Name = "tbFind";
            this.tbFind.TabStop = false;
            this.ttControls.SetToolTip(this.tbFind, resources.GetString("tbFind.ToolTip"));
            this.tbFind.TextChanged += new System.EventHandler(this.tbFind_TextChanged);
            this.tbFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbFind_KeyDown);
            // 
            // tbPage
            // 
            resources.ApplyResources(this.tbPage, "tbPage");
            this.tbPage.AxisColor = System.Drawing.Color.DimGray;
            this.tbPage.AxisStyle = TextViewer.CustomTrackBar.Axis.AxisStyle.LeftTop;
            this.tbPage.AxisThickness = 2;
            this.tbPage.BackColor = System.Drawing.SystemColors.Window;
            this.tbPage.Fadeout = 5;
            this.tbPage.FadeoutSpeed = 5;
            this.tbPage.LargeChange = 10;
            this.tbPage.Maximum = 1;
            this.tbPage.Minimum = 0;
            this.tbPage.Name = "tbPage";
            this.tbPage.Orientation = TextViewer.CustomTrackBar.BarOrientation.TopToBottom;
            this.tbPage.RatioValue = 0F;
            this.tbPage.SmallChange = 10;
            this.tbPage.TabStop = false;
            this.tbPage.TickColor = System.Drawing.Color.Black;
            this.tbPage.TickFrequency = 100;
            this.tbPage.TickStyle = TextViewer.CustomTrackBar.Tick.TickStyle.None;
            this.tbPage.TickThickness = 1;
            this.tbPage.TickWidth = 5;
            this.ttControls.SetToolTip(this.tbPage, resources.GetString("tbPage.ToolTip"));
            this.tbPage.TrackerBorder = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tbPage.TrackerBorderColor = System.Drawing.Color.Black;
            this.tbPage.TrackerBorderDarkColor = System.Drawing.Color.Black;
            this.tbPage.TrackerBorderLightColor = System.Drawing.Color.Silver;
            this.tbPage.TrackerColor = System.Drawing.Color.Navy;
            this.tbPage.TrackerSize = 18;
            this.tbPage.TrackerStyle = TextViewer.CustomTrackBar.Button.ButtonStyle.RightBottomArrow;
            this.tbPage.TrackerThickness = 8;
            this.tbPage.Value = 0;
            this.tbPage.ValueChanged += new System.EventHandler(this.tbPage_ValueChanged);
            this.tbPage.Enter += new System.EventHandler(this.tbPage_Enter);
            // 
            // panelStatus
            // 
            resources.ApplyResources(this.panelStatus, "panelStatus");
            this.panelStatus.BackColor = System.Drawing.SystemColors.Window;
            this.panelStatus.Controls.Add(this.udPage);
            this.panelStatus.Controls.Add(this.lblPages);
            this.panelStatus.Controls.Add(this.btnNext);
            this.panelStatus.Controls.Add(this.btnPrev);
            this.panelStatus.Controls.Add(this.lblPageDisplay);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Resize += new System.EventHandler(this.panelStatus_Resize);
            // 
            // udPage
            // 
            resources.ApplyResources(this.udPage, "udPage");
            this.udPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.udPage.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udPage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udPage.Name = "udPage";
            this.udPage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udPage.ValueChanged += new System.EventHandler(this.udPage_ValueChanged);
            this.udPage.VisibleChanged += new System.EventHandler(this.udPage_VisibleChanged);
            this.udPage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.udPage_KeyDown);
            // 
            // lblPages
            // 
            resources.ApplyResources(this.lblPages, "lblPages");
            this.lblPages.BackColor = System.Drawing.Color.Transparent;
            this.lblPages.Name = "lblPages";
            // 
            // lblPageDisplay
            // 
            resources.ApplyResources(this.lblPageDisplay, "lblPageDisplay");
            this.lblPageDisplay.BackColor = System.Drawing.Color.Transparent;
            this.lblPageDisplay.Name = "lblPageDisplay";
            this.lblPageDisplay.MouseEnter += new System.EventHandler(this.lblPageDisplay_MouseEnter);
            // 
            // panelFind
            // 
            resources.ApplyResources(this.panelFind, "panelFind");
            this.panelFind.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFind.Controls.Add(this.btnFindNext);
            this.panelFind.Controls.Add(this.btnFindPrev);
            this.panelFind.Controls.Add(this.tbFind);
            this.panelFind.Name = "panelFind";
            this.panelFind.VisibleChanged += new System.EventHandler(this.panelFind_VisibleChanged);
            // 
            // btnFindNext
            // 
            resources.ApplyResources(this.btnFindNext, "btnFindNext");
            this.btnFindNext.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnFindNext.FlatAppearance.BorderSize = 0;
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.UseVisualStyleBackColor = true;
            this.btnFindNext.Click += new System.EventHandler(this.btnFindNext_Click);
            this.btnFindNext.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnFindNext.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // btnFindPrev
            // 
            resources.ApplyResources(this.btnFindPrev, "btnFindPrev");
            this.btnFindPrev.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnFindPrev.FlatAppearance.BorderSize = 0;
            this.btnFindPrev.Name = "btnFindPrev";
            this.btnFindPrev.UseVisualStyleBackColor = true;
            this.btnFindPrev.Click += new System.EventHandler(this.btnFindPrev_Click);
            this.btnFindPrev.MouseEnter += new System.EventHandler( this.Button_MouseEnter ) ;
            this.btnFindPrev.MouseLeave += new System.EventHandler( this.Button_MouseLeave ) ;
            // 
            // timerPanelHide
            // 
            this.timerPanelHide.Interval = 200;
            this.timerPanelHide.Tick += new System.EventHandler(this.timerPanelHide_Tick);
            // 
            // timerEditHide
            // 
            this.timerEditHide.Tick += new System.EventHandler(this.timerEditHide_Tick);
            // 
            // timerRepeater
            // 
            this.timerRepeater.Interval = 500;
            this.timerRepeater.Tick += new System.EventHandler(this.timerRepeater_Tick);
            // 
            // mainView
            // 
            resources.ApplyResources(this.mainView, "mainView");
            this.mainView.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.mainView.BackColor = System.Drawing.SystemColors.Window;
            this.mainView.Guideline = true;
            this.mainView.LineGap = 5F;
            this.mainView.Name = "mainView";
            this.mainView.Page = 0;
            this.mainView.PageUp += new System.EventHandler(this.mainView_PageUp);
            this.mainView.PageDown += new System.EventHandler(this.mainView_PageDown);
            this.mainView.PageChanged += new System.EventHandler(this.mainView_PageChanged);
            this.mainView.PageCountChanged += new System.EventHandler(this.mainView_PageCountChanged);
            this.mainView.ClientSizeChanged += new System.EventHandler(this.mainView_ClientSizeChanged);
            this.mainView.Enter += new System.EventHandler(this.mainView_Enter);
            this.mainView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mainView_KeyDown);
            this.mainView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mainView_MouseClick);
            this.mainView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mainView_MouseDown);
            // 
            // Viewer
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.panelFind);
            this.Controls.Add(this.mainView);
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.tbPage);
            this.Name = "Viewer";
            this.FormClosed += new FormClosedEventHandler( this.Viewer_FormClosed );
            this.Load += new System.EventHandler(this.Viewer_Load);
            this.ResizeBegin += new System.EventHandler(this.Viewer_ResizedStart);
            this.ResizeEnd += new System.EventHandler(this.Viewer_ResizeEnd);
            this.ClientSizeChanged += new System.EventHandler(this.Viewer_ClientSizeChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Viewer_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Viewer_DragEnter);
            this.Enter += new System.EventHandler(this.Viewer_Enter);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Viewer_MouseMove);
            this.Move += new System.EventHandler(this.Viewer_Move);
            this.panelControl.ResumeLayout(false);
            this.panelStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udPage)).EndInit();
            this.panelFind.ResumeLayout(false);
            this.panelFind.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Splits mainView's client area into four click strips. Index 0 is the full-height left
        /// strip and index 2 the full-height right strip. Index 1 is the top strip and index 3 the
        /// bottom strip, and both span only the width between the side strips. With an 800x600 view
        /// and size 180, left is x 0–180, top is x 180–620 with y 0–180, right is x 620–800, and
        /// bottom is x 180–620 with y 420–600.
        /// </summary>
        protected void UpdateEventAreas()
        {
            // The client size is read fresh on every call, so this must run after any resize of
            // mainView. It is called again from mainView_ClientSizeChanged.
            SizeF rt = mainView.ClientSize;

            EventAreas[0] = new RectangleF(0, 0, EventAreaSize.Width, rt.Height);
            // The top strip starts at the left strip's right edge and is two strip widths narrower
            // than the view. When the view is narrower than twice the strip width, the width here
            // goes negative.
            EventAreas[1] = new RectangleF(EventAreaSize.Width, 0,
                                            rt.Width - EventAreaSize.Width * 2,
                                            EventAreaSize.Height);

            // The right strip starts one strip width in from the right edge and covers the full
            // height.
            EventAreas[2] = new RectangleF(rt.Width - EventAreaSize.Width, 0,
                                           EventAreaSize.Width, rt.Height);
            // The bottom strip sits one strip height above the bottom edge, with the same
            // horizontal span as the top strip.
            EventAreas[3] = new RectangleF(EventAreaSize.Width,
                                            rt.Height - EventAreaSize.Height,
                                            rt.Width - EventAreaSize.Width * 2,
                                            EventAreaSize.Height);
        }

        /// <summary>
        /// openArg is only resolved and stored here. The file is actually opened in Viewer_Load,
        /// after the window exists and auto-save has started.
        /// </summary>
        public Viewer(string openArg = null)
        {
            // Built from the runtime type, so strings are looked up in the resources named after
            // that type.
            rmLocal = new ResourceManager(this.GetType());

            /* Initialize Design Component */
            InitializeComponent();

            /* Initialize Scroll Area */
            EventAreaSize = new SizeF(180, 180);
            // The arrays are allocated after InitializeComponent because the handlers bind to
            // methods on the mainView instance it creates.
            EventAreas = new RectangleF[4];
            EventAreaHandlers = new SimpleHandler[4];

            // Left and top strips page up, and right and bottom strips page down.
            // mainView_MouseDown tests the strips in index order.
            EventAreaHandlers[0] = new SimpleHandler(mainView.FirePageUp);
            EventAreaHandlers[1] = new SimpleHandler(mainView.FirePageUp);
            EventAreaHandlers[2] = new SimpleHandler(mainView.FirePageDown);
            EventAreaHandlers[3] = new SimpleHandler(mainView.FirePageDown);

            // Sets the first strip rectangles from the designer size of mainView. Later resizes
            // update them through mainView_ClientSizeChanged.
            UpdateEventAreas();

            /* Initialize Viewer States */
            bResizing = false;
            // Seeds the last laid-out size, so the first ClientSizeChanged that actually changes
            // the size triggers a recalculation.
            UpdatedSize = ClientSize;

            /* Initialize Setting File */
            string AppPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Builds the folder TextViewer under the user's application data folder.
            // CreateDirectory does nothing when the folder already exists, so this is safe on
            // every start.
            AppPath += Path.DirectorySeparatorChar + "TextViewer" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(AppPath);

            AppPath += "TextViewer.xml";

            // Settings are loaded from TextViewer.xml in that folder. The global display options
            // below and the per-file history both come from here.
            setting = new ViewerSetting(AppPath);
            textEncoding = Encoding.Default;

            /* Initial Document Text */
            FileData = new byte[2];
            // Placeholder content of a space followed by a NUL byte, so FileData is never null
            // before a file is opened.
            FileData[0] = (byte)' ';
            FileData[1] = (byte)'\0';
            
            /* Initialize Display Options */
            defaultEncoding = Encoding.GetEncoding(setting.GlobalSetting.DefaultEncoding);

            // Restores the saved window size and position. Viewer_Move and the resize handlers
            // keep them up to date.
            Size = setting.GlobalSetting.ViewerSize;
            Location = setting.GlobalSetting.ViewerPos;

            mainView.ForeColor = setting.GlobalSetting.ForeColor;
            mainView.BackColor = setting.GlobalSetting.BackColor;

            mainView.Font = setting.GlobalSetting.FontText;
            mainView.LineGap = setting.GlobalSetting.LineGap;
            mainView.Guideline = setting.GlobalSetting.Guideline;

            // The pen is assigned before InvalidateRender, so the first paint already uses the
            // saved guideline style.
            mainView.GuidelinePen = setting.GlobalSetting.GuidelineStyle;
            mainView.InvalidateRender();

            //  Update All Controllers Fore / Back Color
            this.BackColor = setting.GlobalSetting.BackColor;

            //  Status Panel 
            lblPageDisplay.ForeColor = setting.GlobalSetting.ForeColor;
            // Every themed control takes the same fore and back colors from the global setting.
            // btnOption_Click repeats this list when those colors change, so a control added here
            // must be added there too.
            lblPages.ForeColor = setting.GlobalSetting.ForeColor;
            udPage.ForeColor = setting.GlobalSetting.ForeColor;
            udPage.BackColor = setting.GlobalSetting.BackColor;

            // PageTrackBar
            tbPage.AxisColor = setting.GlobalSetting.ForeColor;
            tbPage.TrackerColor = setting.GlobalSetting.ForeColor;
            tbPage.BackColor = setting.GlobalSetting.BackColor;

            // Move buttons
            panelControl.BackColor = setting.GlobalSetting.BackColor;
            panelStatus.BackColor = setting.GlobalSetting.BackColor;

            // Each button is tinted from the original icon kept in its Tag. The back color call
            // also derives the hover and pressed shades.
            SetButtonForeColor(btnOpen, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnOpen, setting.GlobalSetting.BackColor);
            
            SetButtonForeColor(btnBookmark, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnBookmark, setting.GlobalSetting.BackColor);

            SetButtonForeColor(btnFind, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnFind, setting.GlobalSetting.BackColor);
            
            SetButtonForeColor(btnOption, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnOption, setting.GlobalSetting.BackColor);

            // Page buttons
            SetButtonForeColor(btnPrev, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnPrev, setting.GlobalSetting.BackColor);

            SetButtonForeColor(btnNext, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnNext, setting.GlobalSetting.BackColor);
            
            // Find Panel Controls
            SetButtonForeColor(btnFindPrev, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnFindPrev, setting.GlobalSetting.BackColor);

            SetButtonForeColor(btnFindNext, setting.GlobalSetting.ForeColor);
            SetButtonBackColor(btnFindNext, setting.GlobalSetting.BackColor);

        
            // Initial Document Load (Command Argument or Last Opened)
            if (openArg != null && openArg.Length > 0)
            {
                string   argFile;

                // A relative argument is resolved against the current directory. A path that does
                // not exist is silently ignored, and startup falls back to offering the last file.
                argFile = Path.GetFullPath( openArg );
                if ( File.Exists(argFile) )
                {
                    currentFilePath = argFile ;
                }
            }
        }

        /// <summary>
        /// Handler is empty: paging itself is carried out by mainView, and the form follows page
        /// changes through mainView_PageChanged.
        /// </summary>
        private void mainView_PageUp(object sender, EventArgs e)
        {
        }

        private void mainView_PageDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Decodes all of FileData into lines and gives them to mainView, which lays out pages and
        /// scrolls to anchor.
        /// </summary>
        private void UpdateText(LinePoint anchor)
        {
            // Collects lines in blocks of 64 entries.
            LinkedBlockList<string>  lines = new LinkedBlockList<string>(64);

            // The final true lets a byte order mark at the start of FileData override
            // textEncoding.
            StreamReader sr = new StreamReader(new MemoryStream(FileData),
                                                textEncoding, true);

            // Stores the reader's encoding code page in the latest history record and marks the
            // settings dirty, so the next open of this file uses it.
            if( setting.GetLast() != null )
            {
                setting.GetLast().Encoding = sr.CurrentEncoding.CodePage;
                setting.Dirty();
            }

            // Reads line by line until the stream ends. ReadLine strips the line terminators, and
            // an empty file produces no lines.
            while(sr.EndOfStream == false)
            {
                lines.Add(sr.ReadLine());
            }
            
            mainView.SetContents(lines, anchor);    
        }

        /// <summary>
        /// Copies the whole stream into a buffer sized to its Length, in chunks of at most 1024
        /// bytes. For 2500 bytes the reads request 1024, 1024 and 452, then a request of 0 bytes
        /// returns 0 and ends the loop.
        /// </summary>
        private void ReadFile(Stream src)
        {
            byte[]  buffer = new byte[ src.Length];
            int     total = 0;

            while(true)
            {
                int left = buffer.Length - total;
                int read;
                if (left > 1024) left = 1024;
                read = src.Read(buffer, total, left);
                total += read;

                // The loop ends only when Read returns 0, which happens either at end of stream or
                // once the buffer is full and zero bytes are requested.
                if (read == 0) break;
            }

            // The stream is closed here, so callers pass a stream they no longer need.
            src.Close();
            src.Dispose();

            // FileData is swapped only after the read finishes, and UpdateText must be called
            // afterwards to show the new bytes.
            FileData = buffer;
        }

        /// <summary>
        /// Shared open path. It sets the decoding encoding, reads the bytes, records the file as
        /// the latest in history, decodes and shows it at anchor, then puts the file name in the
        /// title bar.
        /// </summary>
        private void OpenFile(string filePath, int encoding, LinePoint anchor)
        {
            textEncoding = Encoding.GetEncoding(encoding);
            ReadFile( File.OpenRead(filePath) );

            string FileName = Path.GetFileName( filePath );

            // Latest is set before UpdateText, so UpdateText writes the detected encoding into
            // this file's record and not the previous one.
            setting.SetLastest(filePath);
            currentFilePath = filePath;

            UpdateText(anchor);

            this.Text = FileName + " - Text Viewer";
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            // Uses the designer-configured dialog. A file is opened only on OK, but focus goes
            // back to the view either way.
            DialogResult r = ofdOpen.ShowDialog();

            if (r == DialogResult.OK)
            {
                string filePath = Path.GetFullPath( ofdOpen.FileName );

                LinePoint anchor = new LinePoint(0, 0);
                int encoding = defaultEncoding.CodePage;

                ViewerSetting.FileHistory history = setting.GetHistory(filePath);
                if( history != null )
                {
                    anchor = history.Anchor;
                    encoding = history.Encoding;
                }

                OpenFile(filePath, encoding, anchor);
            }

            if( !DesignMode )
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// Shows the options dialog filled with the current view state, copies its values into the
        /// global settings, then applies to the UI only the parts that changed. Each change is
        /// found by comparing a dialog value with mainView's current value, so those comparisons
        /// must happen before mainView is updated.
        /// </summary>
        private void btnOption_Click(object sender, System.EventArgs e)
        {
            OptionDialog    optDlg = new OptionDialog();

            optDlg.color = mainView.ForeColor;
            optDlg.bgColor = mainView.BackColor;
            optDlg.highlightColor = setting.GlobalSetting.HighlightColor;

            optDlg.encoding = textEncoding;
            optDlg.font = mainView.Font;
            optDlg.bGuideline = mainView.Guideline;

            // A copy, so that a change in the dialog shows as a different pen below.
            optDlg.GuidelinePen = new CustomPen(mainView.GuidelinePen.Style, mainView.GuidelinePen.Width, mainView.GuidelinePen.PenColor);
            optDlg.fLineGap = mainView.LineGap;

            optDlg.ShowDialog();

            // Load Desired Setting
            setting.GlobalSetting.ForeColor = optDlg.color;
            setting.GlobalSetting.BackColor = optDlg.bgColor;
            setting.GlobalSetting.HighlightColor = optDlg.highlightColor;

            // The chosen encoding is also stored for the latest file, so reopening that file uses
            // it.
            if( setting.GetLast() != null )
            {
                setting.GetLast().Encoding = optDlg.encoding.CodePage;
            }

            setting.GlobalSetting.FontText = optDlg.font;
            setting.GlobalSetting.LineGap = optDlg.fLineGap;
            setting.GlobalSetting.Guideline = optDlg.bGuideline;
            setting.GlobalSetting.GuidelineStyle = optDlg.GuidelinePen;

            bool        bMustRefresh = false;

            // A guideline toggle needs only a repaint, not a new page layout.
            if (optDlg.bGuideline != mainView.Guideline)
            {
                mainView.Guideline = setting.GlobalSetting.Guideline;
                bMustRefresh = true;
            }

            // A new guideline pen is visible only while guidelines are drawn, so it forces a
            // repaint only in that case.
            if (optDlg.GuidelinePen != mainView.GuidelinePen)
            {
                mainView.GuidelinePen = setting.GlobalSetting.GuidelineStyle;
                
                if( mainView.Guideline == true)
                {
                    bMustRefresh = true;
                }
            }

            // A new text color is applied to every themed control: labels, the page box, track bar
            // axis and tracker, and all tinted button icons.
            if( optDlg.color != mainView.ForeColor )
            {
                mainView.ForeColor = setting.GlobalSetting.ForeColor;
                //  Status Panel 
                lblPageDisplay.ForeColor = setting.GlobalSetting.ForeColor;
                lblPages.ForeColor = setting.GlobalSetting.ForeColor;
                udPage.ForeColor = setting.GlobalSetting.ForeColor;
                udPage.Invalidate();

                //  Track Bar
                tbPage.AxisColor = setting.GlobalSetting.ForeColor;
                tbPage.TrackerColor = setting.GlobalSetting.ForeColor;
                tbPage.Invalidate();

                // Move buttons
                SetButtonForeColor(btnOpen, setting.GlobalSetting.ForeColor);
                SetButtonForeColor(btnBookmark, setting.GlobalSetting.ForeColor);
                SetButtonForeColor(btnFind, setting.GlobalSetting.ForeColor);
                SetButtonForeColor(btnOption, setting.GlobalSetting.ForeColor);

                // Page buttons
                SetButtonForeColor(btnPrev, setting.GlobalSetting.ForeColor);
                SetButtonForeColor(btnNext, setting.GlobalSetting.ForeColor);
                
                // Find Panel Controls
                SetButtonForeColor(btnFindPrev, setting.GlobalSetting.ForeColor);
                SetButtonForeColor(btnFindNext, setting.GlobalSetting.ForeColor);

                bMustRefresh = true;
            }

            // A new background is applied to the form, both panels, the track bar, the page box
            // and every button's back, hover and pressed colors. mainView's own BackColor is set
            // last because the check above reads it.
            if( optDlg.bgColor != mainView.BackColor )
            {
                // Track Bar
                tbPage.BackColor = setting.GlobalSetting.BackColor;
                tbPage.Invalidate();

                // Status Panel 
                udPage.BackColor = setting.GlobalSetting.BackColor;
                
                panelControl.BackColor = setting.GlobalSetting.BackColor;
                panelControl.Invalidate();

                this.BackColor = setting.GlobalSetting.BackColor;
                this.Invalidate();

                panelStatus.BackColor = setting.GlobalSetting.BackColor;
                panelStatus.Invalidate();

                // Move buttons
                SetButtonBackColor(btnOpen, setting.GlobalSetting.BackColor);
                SetButtonBackColor(btnBookmark, setting.GlobalSetting.BackColor);
                SetButtonBackColor(btnFind, setting.GlobalSetting.BackColor);
                SetButtonBackColor(btnOption, setting.GlobalSetting.BackColor);

                // Page buttons
                SetButtonBackColor(btnPrev, setting.GlobalSetting.BackColor);
                SetButtonBackColor(btnNext, setting.GlobalSetting.BackColor);

                // Find Panel Controls
                SetButtonBackColor(btnFindPrev, setting.GlobalSetting.BackColor);
                SetButtonBackColor(btnFindNext, setting.GlobalSetting.BackColor);

                mainView.BackColor = optDlg.bgColor;

                bMustRefresh = true;
            }

            // A new encoding means FileData must be decoded again. Font and line gap are applied
            // first so that the relayout inside UpdateText uses them, and the current PageAnchor
            // keeps the reader at the same spot in the text.
            if ( optDlg.encoding.CodePage != textEncoding.CodePage)
            {

                mainView.Font = setting.GlobalSetting.FontText;
                mainView.LineGap = setting.GlobalSetting.LineGap;

                textEncoding = optDlg.encoding;

                UpdateText(mainView.PageAnchor);
                    
                bMustRefresh = false;   // UpdateText(it) must call InvalidateRender();
            }
            else if( optDlg.font != mainView.Font || optDlg.fLineGap != mainView.LineGap )
            {
                mainView.Font = setting.GlobalSetting.FontText;
                mainView.LineGap = setting.GlobalSetting.LineGap;
                mainView.RecalculatePages(force: true);
                bMustRefresh = false;   // RecalculatePages(it) must call InvalidateRender();
            }

            // Saved right away, so the new options survive even without a clean close.
            setting.Save();

            if( bMustRefresh == true)
            {
                mainView.InvalidateRender();
            }

            if( !DesignMode )
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// The bookmark dialog edits the shared settings directly, so they are saved whatever the
        /// result. On OK, another file is opened at the chosen anchor with the bookmark's encoding,
        /// while the same file only scrolls to the anchor.
        /// </summary>
        private void btnBookmark_Click(object sender, EventArgs e)
        {
            BookmarkDialog dlg = new BookmarkDialog( setting );
            DialogResult r;

            r = dlg.ShowDialog(this);
            setting.Save();

            if( r == DialogResult.OK && dlg.OpenItem != null)
            {
                // String inequality compares paths by value, so an identical path string counts as
                // the current file and is not read again.
                if (dlg.OpenItem != currentFilePath)
                {
                    OpenFile(dlg.OpenItem, dlg.Encoding, dlg.PageAnchor );
                }
                else
                {
                    mainView.ShowAnchor(dlg.PageAnchor);
                }
            }

            dlg.Dispose();

            if (!DesignMode)
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// Swaps the button panel for the find panel. Focusing tbFind lets typing go straight into
        /// the search box.
        /// </summary>
        private void btn_FindClick(object sender, EventArgs e)
        {
            panelControl.Visible = false;
            panelFind.Visible = true;
            tbFind.Focus();
        }

        /// <summary>
        /// Keeps the click strips matched to the view's new client size.
        /// </summary>
        private void mainView_ClientSizeChanged(object sender, System.EventArgs e)
        {
            UpdateEventAreas();
        }

        /// <summary>
        /// Mirrors the view's page into every control that shows the position, and stores the page
        /// anchor in the latest history record. Setting tbPage.Value and udPage.Value raises their
        /// ValueChanged handlers, which write back to mainView.Page.
        /// </summary>
        private void mainView_PageChanged(object sender, System.EventArgs e)
        {
            // Update track bar value
            tbPage.Value = mainView.Page;

            // update trackbar tool tip
            string per = string.Format("{0}%", (int)(tbPage.RatioValue * 100));
            ttControls.SetToolTip(tbPage, per);

            // Creates a history record for the current file when none is marked latest, so the
            // anchor below always has somewhere to go.
            if( setting.GetLast() == null )
            {
                setting.SetLastest(currentFilePath);
            }

            if( setting.GetLast() != null )
            {
                setting.GetLast().Anchor = mainView.PageAnchor;
                setting.GetLast().UpdateTime = DateTime.Now;
                setting.Dirty();
            }

            // update Prev / Next Button Enable & Disable
            if (mainView.Page == 0)
            {
                btnPrev.Enabled = false;
            }
            else
            {
                btnPrev.Enabled = true;
            }

            if (mainView.Page == mainView.PageCount - 1)
            {
                btnNext.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
            }

            // udPage is 1-based and the view is 0-based. The check keeps udPage_ValueChanged from
            // running when the value already matches.
            if (udPage.Value != mainView.Page + 1)
            {
                udPage.Value = mainView.Page + 1;
            }

            lblPageDisplay.Text = (mainView.Page+1).ToString();
        }

        /// <summary>
        /// Adjusts the page ranges. With 12 pages, the track bar runs 0–11, the page box runs 1–12
        /// and the label reads "/ 12".
        /// </summary>
        private void mainView_PageCountChanged(object sender, EventArgs e)
        {
            tbPage.Maximum = mainView.PageCount - 1;
            lblPages.Text = String.Format("/ {0}", mainView.PageCount);

            udPage.Maximum = mainView.PageCount;
        }

        /// <summary>
        /// Stops the periodic save first, so the final Save cannot overlap an auto-save.
        /// </summary>
        private void Viewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            setting.EndAutoSave();
            setting.Save();
        }

        /// <summary>
        /// Starts periodic saving, then opens the startup file if one was given. Otherwise it asks
        /// whether to reopen the latest file, and only when that file still exists.
        /// </summary>
        private void Viewer_Load(object sender, EventArgs e)
        {
            setting.StartAutoSave();

            if( currentFilePath != null )
            {
                LinePoint   anchor = new LinePoint(0,0);
                int         encoding = defaultEncoding.CodePage;

                // The startup file resumes from its own history when it has one, otherwise from
                // the top in the default encoding.
                ViewerSetting.FileHistory   record = setting.GetHistory(currentFilePath);
                if (record != null)
                {
                    anchor = record.Anchor;
                    encoding = record.Encoding;
                }

                OpenFile(currentFilePath, encoding, anchor);
            }
            else
            {
                ViewerSetting.FileHistory rec = setting.GetLast();

                if(rec != null)
                {
                    // A latest file that was moved or deleted is skipped without a prompt.
                    if(File.Exists(rec.Path) == false)
                    {
                        return;
                    }

                    string strOpenLastest = rmLocal.GetString("strOpenLastest");
                    if ( MessageBox.Show(strOpenLastest, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        textEncoding = Encoding.GetEncoding(rec.Encoding);
                        OpenFile(rec.Path, rec.Encoding, rec.Anchor);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the position only in the normal window state, so minimized or maximized positions
        /// never become the saved position.
        /// </summary>
        private void Viewer_Move(object sender, EventArgs e)
        {
            if( WindowState == FormWindowState.Normal )
            {
                if( setting.GlobalSetting.ViewerPos != Location )
                {
                    setting.GlobalSetting.ViewerPos = Location;
                    setting.Dirty();
                }
            }
        }

        /* WindowState has been changed */
        private void Viewer_ClientSizeChanged(object sender, EventArgs e)
        {
            // Handles size changes that do not come from a drag resize, such as maximize and
            // restore. Drag resizes are left to Viewer_ResizeEnd, and a minimize skips relayout.
            if( bResizing == false &&
                WindowState != FormWindowState.Minimized &&
                UpdatedSize != ClientSize )
            {
                mainView.RecalculatePages(force:true);
                mainView.InvalidateRender();

                // Only the normal window size is saved, so restarting after a maximized session
                // restores the normal size.
                if( WindowState == FormWindowState.Normal )
                {
                    setting.GlobalSetting.ViewerSize = Size;
                    setting.Dirty();
                }

                UpdatedSize = ClientSize;
            }            
        }

        /// <summary>
        /// Marks the start of a drag resize, which suspends relayout in Viewer_ClientSizeChanged.
        /// </summary>
        private void Viewer_ResizedStart(object sender, EventArgs e)
        {
            bResizing = true;
        }

        /// <summary>
        /// Ends a drag resize and runs the relayout once, if the final client size differs from the
        /// last laid-out size.
        /// </summary>
        private void Viewer_ResizeEnd(object sender, EventArgs e)
        {
            bResizing = false;
            if (WindowState != FormWindowState.Minimized &&
                UpdatedSize != ClientSize)
            {
                mainView.RecalculatePages(force: true);
                mainView.InvalidateRender();

                if (WindowState == FormWindowState.Normal)
                {
                    setting.GlobalSetting.ViewerSize = Size;
                    setting.Dirty();
                }

                UpdatedSize = ClientSize;
            }            
        }

        /// <summary>
        /// Moves focus to the view whenever the form gets focus, so key presses reach
        /// mainView_KeyDown.
        /// </summary>
        private void Viewer_Enter(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                mainView.Focus();
            }
        }


        /// <summary>
        /// Puts lblPages just right of the panel's center and keeps udPage and lblPageDisplay at
        /// their existing offsets to its left. With a width of 400, lblPages.Left becomes 201, and
        /// a udPage that sat 40 px left of it moves to 161.
        /// </summary>
        private void panelStatus_Resize(object sender, EventArgs e)
        {
            int c = panelStatus.ClientSize.Width / 2;

            // The old positions are captured before anything moves, because the offsets are
            // measured from lblPages' old Left.
            int stPageDisp = lblPageDisplay.Left;
            int stUpDown = udPage.Left;
            int stLblPages = lblPages.Left;

            lblPages.Left = c + 1;

            udPage.Left = c + 1 - (stLblPages - stUpDown);
            lblPageDisplay.Left = c + 1 - (stLblPages - stPageDisp);
        }

        /// <summary>
        /// Each wheel notch turns one page, whatever the size of Delta. Scrolling up goes back a
        /// page and scrolling down goes forward.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if( e.Delta > 0 )
            {
                mainView.FirePageUp();
            }
            else if( e.Delta < 0 )
            {
                mainView.FirePageDown();
            }
        }

        /// <summary>
        /// Returns false without calling the base class, so command keys are not handled at form
        /// level and go on to the focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            return false;
        }

        /// <summary>
        /// Also skips the base handling, so arrow keys, Tab and similar keys are not used for focus
        /// navigation and reach mainView_KeyDown.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        // MainView key down event
        private void mainView_KeyDown(object sender, KeyEventArgs e)
        {
            if( e.Handled == true)  return;
            
            LinePoint lp;
            bool keyUsed = false;

            // Without modifiers, the paging keys turn one page. Ctrl jumps 10 pages, clamped to
            // the first or last page. Other modifier combinations are ignored, so the key stays
            // unhandled.
            switch( e.KeyCode )
            {
                case Keys.Prior:        // Page Up
                case Keys.Left:
                case Keys.Up:
                    if ((e.Control | e.Alt | e.Shift) == false)
                    {
                        mainView.FirePageUp();
                        keyUsed = true;
                    }
                    else if (e.Control && !e.Alt && !e.Shift)
                    {
                        // Clamps at the first page. From page 7, 7−10 is not above 0, so the view
                        // goes to page 0.
                        if (mainView.Page - 10 > 0)
                        {
                            mainView.Page -= 10;
                        }
                        else
                        {
                            mainView.Page = 0;
                        }

                        keyUsed = true;
                    }
                    break;

                case Keys.Next:         // Page Down
                case Keys.Right:
                case Keys.Down:
                    if ((e.Control | e.Alt | e.Shift) == false)
                    {
                        mainView.FirePageDown();
                        keyUsed = true;
                    }
                    else if (e.Control && !e.Alt && !e.Shift)
                    {
                        // Clamps at the last page. With 12 pages, page 5 goes to 11 instead of 15.
                        if (mainView.Page + 10 < mainView.PageCount)
                        {
                            mainView.Page += 10;
                        }
                        else
                        {
                            mainView.Page = mainView.PageCount - 1;
                        }

                        keyUsed = true;
                    }
                    break;

                case Keys.Space:
                    if ((e.Control | e.Alt | e.Shift) == false)
                    {
                        keyUsed = true;
                        mainView.FirePageDown();
                    }
                    break;

                case Keys.Home:         // Go to first page
                    if ((e.Control | e.Alt | e.Shift) == false)
                    {
                        mainView.Page = 0;
                        keyUsed = true;
                    }
                    break;

                case Keys.End:          // Go to last page
                    if ((e.Control | e.Alt | e.Shift) == false)
                    {
                        mainView.Page = mainView.PageCount - 1;
                        keyUsed = true;
                    }
                    break;

                // Escape minimizes the window whatever modifiers are held.
                case Keys.Escape:       //  Ecs key
                    WindowState = FormWindowState.Minimized;
                    keyUsed = true;
                    break;

                case Keys.F2:
                    if ((e.Control | e.Alt | e.Shift) != false) break;
                    btnOpen_Click(sender, e);
                    keyUsed = true;
                    break;

                case Keys.F3:
                    if ((e.Control | e.Alt | e.Shift) != false) break;
                    btnBookmark_Click(sender, e);
                    keyUsed = true;
                    break;

                // Unlike the Find button, Ctrl+F leaves the button panel as it is and only shows
                // the find panel.
                case Keys.F: // Ctrl + F : Find
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        panelFind.Visible = true;
                        tbFind.Focus();
                        keyUsed = true;
                    }
                    break;

                case Keys.F10:
                    if ((e.Control | e.Alt | e.Shift) != false) break;
                    btnOption_Click(sender, e);
                    keyUsed = true;
                    break;

                case Keys.C:    // Ctrl + C : Copy
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        CopyPage();
                        keyUsed = true;
                    }
                    break;

                // Adds a bookmark at the top of the page when Alt and Shift are not held, so both
                // B and Ctrl+B work. The key counts as handled even when the view has no anchor
                // line.
                case Keys.B:
                    if ((e.Alt | e.Shift) != false) break;

                    lp = mainView.PageAnchor;
                    if (lp.Line != -1)
                    {
                        setting.AddBookmark(currentFilePath, lp, textEncoding.CodePage);
                    }
                    keyUsed = true;
                    break;

            }

            // Marking the key handled stops further processing of keys that were used.
            if( keyUsed == true)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A left press inside a click strip turns a page. The strips are tested in index order and
        /// the first hit wins, and a press in the middle area does nothing.
        /// </summary>
        private void mainView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            for (int i = 0; i < EventAreas.Length; i++)
            {
                if (EventAreas[i].Contains(e.Location))
                {
                    EventAreaHandlers[i]();
                    return;
                }
            }
        }

        /// <summary>
        /// A left click refocuses the view. A right click builds a fresh context menu at the
        /// cursor, and the menu's handlers dispose it after use.
        /// </summary>
        private void mainView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // if my ContextMenu is disposed, it cannot make this focus. 
                // so focus the mainView once on left mouse click.
                if (!DesignMode)
                {
                    mainView.Focus();
                }
            }

            // Open, Bookmarks and Options are stored as EventHandlers in the menu item Tag and run
            // through CM_Handler. The shortcuts set here are only shown as text on the menu.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // handle right-click
                ContextMenu cm = new ContextMenu();

                // Open
                MenuItem mi = cm.MenuItems.Add("&Open", new EventHandler(CM_Handler));
                mi.Tag = new EventHandler(btnOpen_Click);
                mi.Shortcut = Shortcut.F2;

                mi = cm.MenuItems.Add("&Manage Bookmarks", new EventHandler(CM_Handler));
                mi.Tag = new EventHandler(btnBookmark_Click);
                mi.Shortcut = Shortcut.F3;

                mi = cm.MenuItems.Add("&Options", new EventHandler(CM_Handler));
                mi.Tag = new EventHandler(btnOption_Click);
                mi.Shortcut = Shortcut.F10;

                // The bookmark and copy-line items appear only when the click lands on a text
                // line. They carry that LinePoint in their Tag.
                LinePoint lp = this.mainView.PointToLine(e.Location);

                if (lp.Line != -1)
                {
                    mi = cm.MenuItems.Add("&Add Bookmark Here", new EventHandler(mainView_AddBookmarkAt));
                    mi.Tag = lp;
                    mi.Shortcut = Shortcut.CtrlB;

                    mi = cm.MenuItems.Add("&Copy Line", new EventHandler(mainView_CopyLine));
                    mi.Tag = lp;
                }

                mi = cm.MenuItems.Add("Copy Page", new EventHandler(CM_Handler));
                mi.Tag = new EventHandler(mainView_CopyPage);
                mi.Shortcut = Shortcut.CtrlC;


                cm.Show(mainView, e.Location);
            }
        }

        /// <summary>
        /// Generic menu dispatch. It runs the handler stored in the item's Tag, passing the menu
        /// item as sender, then disposes the owning context menu.
        /// </summary>
        private void CM_Handler(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            EventHandler eh = (EventHandler)mi.Tag;

            eh(sender, e);
            mi.Parent.Dispose();                // should dispose contextMenu
        }

        /// <summary>
        /// Copies the clicked line. The clipboard is cleared first, so an empty line leaves the
        /// clipboard empty instead of holding the previous content.
        /// </summary>
        private void mainView_CopyLine(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            LinePoint lp = (LinePoint)mi.Tag;

            if (lp.Line != -1)
            {
                string curLine = this.mainView.GetLine(lp.Line);

                Clipboard.Clear();
                if (curLine != null && curLine.Length > 0)
                {
                    Clipboard.SetText(curLine);
                }
            }

            mi.Parent.Dispose();
        }


        /// <summary>
        /// Puts the current page on the clipboard both as text, when it has any, and as a rendered
        /// bitmap. Each paste target can then pick the format it supports.
        /// </summary>
        private void CopyPage()
        {
            Clipboard.Clear();

            DataObject hData = new DataObject();

            string pageData = mainView.PageText;
            if (pageData.Length > 0)
            {
                hData.SetText(pageData);
            }

            Bitmap bmp = mainView.RenderPage(mainView.Page);
            hData.SetImage(bmp);

            Clipboard.SetDataObject(hData);
        }
        private void mainView_CopyPage(object sender, EventArgs e)
        {
            CopyPage();
        }

        /// <summary>
        /// Bookmarks the line under the right click, with the current encoding, then disposes the
        /// menu.
        /// </summary>
        private void mainView_AddBookmarkAt(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            LinePoint lp = (LinePoint)mi.Tag;

            if (lp.Line != -1)
            {
                setting.AddBookmark(currentFilePath, lp, textEncoding.CodePage);
            }

            mi.Parent.Dispose();
        }

        /// <summary>
        /// Dragging the track bar sets the page directly, because the track bar range is 0-based
        /// like mainView.Page.
        /// </summary>
        private void tbPage_ValueChanged(object sender, EventArgs e)
        {
            mainView.Page = tbPage.Value;
        }

        /// <summary>
        /// The track bar never keeps focus, so keyboard input stays with the view.
        /// </summary>
        private void tbPage_Enter(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// Holding Prev stores a repeat call in the timer Tag. timerRepeater then turns a page
        /// every 500 ms until the mouse is released.
        /// </summary>
        private void btnPrev_MouseDown(object sender, MouseEventArgs e)
        {
            timerRepeater.Tag = new EventCallInfo(btnPrev_Click, sender, new EventArgs());
            timerRepeater.Start();
        }

        private void btnPrev_MouseUp(object sender, MouseEventArgs e)
        {
            // Stops repeating. The button's own Click still turns one page on release.
            timerRepeater.Stop();
            if (!DesignMode)
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// Goes back one page, and does nothing on the first page.
        /// </summary>
        private void btnPrev_Click(object sender, System.EventArgs e)
        {
            if (mainView.Page - 1 >= 0)
            {
                mainView.Page -= 1;
            }
        }

        private void btnNext_MouseDown(object sender, MouseEventArgs e)
        {
            timerRepeater.Tag = new EventCallInfo(btnNext_Click, sender, new EventArgs());
            timerRepeater.Start();
        }

        private void btnNext_MouseUp(object sender, MouseEventArgs e)
        {
            timerRepeater.Stop();

            if (!DesignMode)
            {
                mainView.Focus();
            }
        }

        /// <summary>
        /// Goes forward one page, and does nothing on the last page.
        /// </summary>
        private void btnNext_Click(object sender, System.EventArgs e)
        {
            if (mainView.Page + 1 < mainView.PageCount)
            {
                mainView.Page += 1;
            }
        }

        /// <summary>
        /// Converts the 1-based box value to a 0-based page. It skips the write when the value
        /// already matches, which stops the round trip from mainView_PageChanged.
        /// </summary>
        private void udPage_ValueChanged(object sender, EventArgs e)
        {
            if ( udPage.Value != mainView.Page+1)
            {
                mainView.Page = (int)udPage.Value - 1;
            }

        }

        /// <summary>
        /// Replays the stored button click on every tick while a button is held. A tick with no
        /// stored call stops the timer.
        /// </summary>
        private void timerRepeater_Tick(object sender, System.EventArgs e)
        {
            EventCallInfo   callInfo = (EventCallInfo)timerRepeater.Tag;

            if( callInfo != null)
            {
                // invoke the eventhandler
                callInfo.Invoke();

                return;
            }

            timerRepeater.Stop();
        }

        private void panelControl_Hide(object sender, System.EventArgs e)
        {
            panelControl.Visible = false;
        }

        /// <summary>
        /// Shows the button panel when the cursor moves, with no mouse button pressed, over the
        /// strip of the form above mainView.
        /// </summary>
        private void Viewer_MouseMove( object sender, MouseEventArgs e )
        {
            // if mouse button is pressed, don't displayed
            if (e.Button == MouseButtons.None)
            {
                Rectangle r = new Rectangle(0, 0, this.ClientSize.Width, mainView.Top);

                if (r.Contains(e.Location))
                {
                    panelControl.Visible = true;
                }
            }

        }

        /// <summary>
        /// Counts down while the cursor is outside the rectangle tested and resets to 5 when it is
        /// inside. At zero the panel hides, and its VisibleChanged handler then stops this timer.
        /// </summary>
        private void timerPanelHide_Tick(object sender, System.EventArgs e)
        {
            // The cursor is converted to form client coordinates and tested against the panel's
            // ClientRectangle.
            if( panelControl.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)) == false)
            {
                panelHideCountDown--;

                if( panelHideCountDown == 0)
                {
                    panelControl.Visible = false;
                }
            }
            else
            {
                panelHideCountDown = 5;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draws a 2-pixel dark line along the top edge of mainView across the whole client
            // width.
            Rectangle r = new Rectangle(0, mainView.Top - 2, this.ClientSize.Width, 2);
            e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, r);
        }



        /// <summary>
        /// Shared hover effect for the flat buttons: a 1-pixel border while the cursor is over the
        /// button, none otherwise.
        /// </summary>
        private void Button_MouseEnter( object sender, EventArgs e)
        {
            Button  btn = (Button)sender;

            btn.FlatAppearance.BorderSize = 1;
        }

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            Button btn = (Button)sender;

            btn.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Clamps a color channel to the 0–255 range accepted by Color.FromArgb.
        /// </summary>
        private static int ColorCheck( int c)
        {
            if( c < 0)
            {
                return 0;
            }
            if( c > 255)
            {
                return 255;
            }

            return c;
        }

        /// <summary>
        /// Recolors the icon stored in the button's Tag. The color matrix adds color.R/255,
        /// color.G/255 and color.B/255 to each pixel's channels and leaves alpha alone. A black
        /// pixel under color (255,0,0) therefore becomes pure red, and transparency is kept.
        /// </summary>
        private void SetButtonForeColor(Button btn, Color color)
        {
            // The icon is always built from the Tag image, so repeated color changes do not pile
            // up on each other. A button with no Tag image only gets ForeColor.
            Bitmap oldImage = (Bitmap)btn.Tag;

            if( oldImage != null)
            {
                Bitmap newImage = new Bitmap(oldImage.Width, oldImage.Height);
                Graphics g = Graphics.FromImage(newImage);
                
                g.Clear(Color.Transparent);

                // The fifth row of the matrix is the translation row. Results above 1 are clamped,
                // so light pixels turn white.
                ColorMatrix cm = new ColorMatrix(new float[][]
                  {
                    new float[] {1, 0, 0, 0, 0},
                    new float[] {0, 1, 0, 0, 0},
                    new float[] {0, 0, 1, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, 0, 1}
                  });

                ImageAttributes ia = new ImageAttributes();

                ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                g.DrawImage(oldImage, new Rectangle(0, 0, oldImage.Width, oldImage.Height), 0, 0,
                                oldImage.Width, oldImage.Height, GraphicsUnit.Pixel, ia);
                g.Dispose();
                ia.Dispose();

                // The picture replaced here was made by an earlier call; the original stays in Tag.
                Image replaced = btn.Image;
                btn.Image = newImage;
                if (replaced != null && replaced != oldImage)
                    replaced.Dispose();
            }

            btn.ForeColor = color;
            btn.Invalidate();
        }

        /// <summary>
        /// Derives the hover and pressed shades from the base color. For white (255,255,255), hover
        /// is (255,255,223), a yellow tint, and pressed is (239,239,239).
        /// </summary>
        private void SetButtonBackColor(Button btn, Color color)
        {
            Color overBackColor = Color.FromArgb(
                                    255,
                                    ColorCheck(color.R + 32),
                                    ColorCheck(color.G + 32),
                                    ColorCheck(color.B - 32));

            Color downBackColor = Color.FromArgb(
                                    255,
                                    ColorCheck(color.R - 16),
                                    ColorCheck(color.G - 16),
                                    ColorCheck(color.B - 16));

            btn.BackColor = color;
            btn.FlatAppearance.MouseOverBackColor = overBackColor;

            btn.FlatAppearance.MouseDownBackColor = downBackColor;

            btn.Invalidate();
        }

        /// <summary>
        /// Enter or Tab in the page box is swallowed and returns focus to the view. mainView_Enter
        /// then hides the box.
        /// </summary>
        private void udPage_KeyDown(object sender, KeyEventArgs e)
        {
            if( e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                e.Handled = true;

                if (!DesignMode)
                {
                    mainView.Focus();
                }
            }
        }






        /// <summary>
        /// Hovering over the page label reveals the editable page box. Its VisibleChanged handler
        /// starts timerEditHide.
        /// </summary>
        private void lblPageDisplay_MouseEnter(object sender, EventArgs e)
        {
            udPage.Show();
        }

        /// <summary>
        /// Hides the page box once it has neither focus nor the cursor over it. The bounds test
        /// includes the right and bottom edges.
        /// </summary>
        private void timerEditHide_Tick(object sender, EventArgs e)
        {
            Point p;

            if( udPage.ContainsFocus )
            {
                return;
            }

            p = udPage.PointToClient(Control.MousePosition);

            if( p.X >= 0 && p.Y >= 0 && p.X <= udPage.Width && p.Y <= udPage.Height )
            {
                // don't hide
                return;
            }

            udPage.Hide();
        }

        /// <summary>
        /// Showing the button panel hides the find panel and starts the auto-hide countdown. Hiding
        /// it stops the timer.
        /// </summary>
        private void panelControl_VisibleChanged(object sender, EventArgs e)
        {
            if (panelControl.Visible)
            {
                panelFind.Visible = false;
                panelHideCountDown = 5;
                timerPanelHide.Start();
            }
            else
            {
                timerPanelHide.Stop();
            }
        }

        /// <summary>
        /// When the view gets focus, the find panel and page box go away. Their VisibleChanged
        /// handlers then clear highlights and stop the edit timer.
        /// </summary>
        private void mainView_Enter(object sender, EventArgs e)
        {
            panelFind.Visible = false;
            udPage.Visible = false;
        }

        /// <summary>
        /// The hide timer runs only while the page box is visible.
        /// </summary>
        private void udPage_VisibleChanged(object sender, EventArgs e)
        {
            if( udPage.Visible == true)
            {
                timerEditHide.Start();
            }
            else
            {
                timerEditHide.Stop();
            }
        }

        /// <summary>
        /// Searches backwards for the find text, starting from the last match if there is one,
        /// otherwise from the end of the current page. A hit is highlighted, scrolled into view and
        /// stored in tbFind.Tag as the next start point.
        /// </summary>
        private void FindPrev()
        {
            if ( tbFind.Text == null || tbFind.Text.Length == 0)
            {
                return;
            }

            LinePoint   prevTop = mainView.PageEnd;
            if (tbFind.Tag != null )
            {
                prevTop = (LinePoint)tbFind.Tag;
            }

            LinePoint f = mainView.FindReverse(tbFind.Text, prevTop);
            if (f.Line != -1)
            {
                mainView.Highlight(f, tbFind.Text.Length, setting.GlobalSetting.HighlightColor);
                mainView.ShowAnchor(f);
                tbFind.Tag = f;
            }
            else
            {
                string strFind          = rmLocal.GetString("strFind");
                string strFindFromLast  = rmLocal.GetString("strFindFromLast");

                if ( MessageBox.Show(strFindFromLast, strFind, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    f = new LinePoint(0, 0);
                    f = mainView.FindReverse(tbFind.Text, f);
                    if( f.Line != -1)
                    {
                        mainView.Highlight(f, tbFind.Text.Length, setting.GlobalSetting.HighlightColor);
                        mainView.ShowAnchor(f);
                        tbFind.Tag = f;
                    }
                }
            }
        }

        private void FindNext()
        {
            if ( tbFind.Text == null || tbFind.Text.Length == 0)
            {
                return;
            }

            LinePoint   prevTop = mainView.PageAnchor;
            if (tbFind.Tag != null )
            {
                prevTop = (LinePoint)tbFind.Tag;
                // Moves the start past the previous match, so it is not found again. A match at
                // position 10 for "abc" makes the next search begin at 13.
                prevTop.Order += tbFind.Text.Length;
            }
            
            LinePoint f = mainView.Find(tbFind.Text, prevTop);
            if (f.Line != -1)
            {
                mainView.Highlight(f, tbFind.Text.Length, setting.GlobalSetting.HighlightColor);
                mainView.ShowAnchor(f);
                tbFind.Tag = f;
            }
            else
            {
                string strFind          = rmLocal.GetString("strFind");
                string strFindFromFirst = rmLocal.GetString("strFindFromFirst");
                
                if ( MessageBox.Show(strFindFromFirst, strFind, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    f = new LinePoint(0, 0);
                    f = mainView.Find(tbFind.Text, f);
                    if( f.Line != -1)
                    {
                        mainView.Highlight(f, tbFind.Text.Length, setting.GlobalSetting.HighlightColor);
                        mainView.ShowAnchor(f);
                        tbFind.Tag = f;
                    }
                }
            }
        }

        /// <summary>
        /// Enter searches forward. Escape closes the find panel and refocuses the view, which
        /// clears the highlights.
        /// </summary>
        private void tbFind_KeyDown(object sender, KeyEventArgs e)
        {
            if ( e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                FindNext();
            }
            else if ( e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                panelFind.Visible = false;
                mainView.Focus();
            }
        }

        /// <summary>
        /// Editing the search text drops the stored match and its highlights, so the next search
        /// starts again from the page.
        /// </summary>
        private void tbFind_TextChanged(object sender, EventArgs e)
        {
            if( tbFind.Tag != null)
            {
                tbFind.Tag = null;
                mainView.ClearAllHighlight();
            }
        }

        /// <summary>
        /// Closing the find panel clears the highlights and the stored match.
        /// </summary>
        private void panelFind_VisibleChanged(object sender, EventArgs e)
        {
            if( panelFind.Visible == false)
            {
                mainView.ClearAllHighlight();
                tbFind.Tag = null;
            }
        }

        private void btnFindPrev_Click(object sender, EventArgs e)
        {
            FindPrev();
            if (!DesignMode)
            {
                tbFind.Focus();
            }
        }

        private void btnFindNext_Click(object sender, EventArgs e)
        {
            FindNext();
            if (!DesignMode)
            {
                tbFind.Focus();
            }
        }

        /// <summary>
        /// Opens a dropped file the same way as the Open button, resuming from its history when it
        /// has one. Multiple files, folders and other data are ignored.
        /// </summary>
        private void Viewer_DragDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // desired data is not present
                return;
            }

            String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
            if (files.Length != 1)
            {
                // Not exactly one file is dropped.
                return;
            }

            // File.Exists is false for directories, so a dropped folder stops here.
            if (!File.Exists(files[0]))
            {
                // Folder Drag & Drop
                return;
            }

            string filePath = files[0];

            LinePoint anchor = new LinePoint(0, 0);
            int encoding = defaultEncoding.CodePage;

            ViewerSetting.FileHistory history = setting.GetHistory(filePath);
            if (history != null)
            {
                anchor = history.Anchor;
                encoding = history.Encoding;
            }

            OpenFile(filePath, encoding, anchor);
    }

        /// <summary>
        /// Offers a link effect only for exactly one existing file. This matches the checks in
        /// Viewer_DragDrop, so the cursor shows up front whether a drop will work.
        /// </summary>
        private void Viewer_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // desired data is present
                e.Effect = DragDropEffects.Link;

                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
                if(files.Length != 1)
                {
                    // Not exactly one file is dropped.
                    e.Effect = DragDropEffects.None;
                    return;
                }

                if( File.Exists(files[0]) == false)
                {
                    // Folder Drag & Drop
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            else
            {
                // The drop data does not contain the specified format.
                e.Effect = DragDropEffects.None;
            }
        }

        // Record whether the event callee has registered repeated events or not
        internal class EventCallInfo
        {
            internal EventHandler handler;
            internal object sender;
            internal EventArgs args;

            /// <summary>
            /// Captures a handler and the arguments to replay it with. timerRepeater calls Invoke
            /// on every tick while a page button is held.
            /// </summary>
            internal EventCallInfo(EventHandler h, object s, EventArgs a)
            {
                handler = h;
                sender = s;
                args = a;
            }

            internal void Invoke()
            {
                handler.Invoke(sender, args);
            }
        }
    }
}
