namespace TALRENOR
{
    partial class main
    {
        /// Designer variable used to keep track of non-visual components.
        private System.ComponentModel.IContainer components = null;
        private ComManager comManager1;
        private System.Windows.Forms.Button btDownload;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ContextMenuStrip fileMenu;
        private System.Windows.Forms.TextBox textBoxShowStdRet;
        private System.Windows.Forms.TextBox textBoxShowErrRet;
        private System.Windows.Forms.ProgressBar pBar;
        private System.Windows.Forms.Label lMessage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lTitle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.TextBox tbFilename;
        private System.Windows.Forms.Label lPath;
        private System.Windows.Forms.Button btChoice;
        private System.Windows.Forms.Label lMB;
        private System.Windows.Forms.RadioButton rbR71;
        private System.Windows.Forms.RadioButton rbR7X;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbVersion;
        private System.Windows.Forms.TextBox tbMachine;

        /// Disposes resources used by the form.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// This method is required for Windows Forms designer support.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(main));
            this.btDownload = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.fileMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.textBoxShowStdRet = new System.Windows.Forms.TextBox();
            this.textBoxShowErrRet = new System.Windows.Forms.TextBox();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.lMessage = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lTitle = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btClose = new System.Windows.Forms.Button();
            this.tbFilename = new System.Windows.Forms.TextBox();
            this.lPath = new System.Windows.Forms.Label();
            this.btChoice = new System.Windows.Forms.Button();
            this.lMB = new System.Windows.Forms.Label();
            this.rbR71 = new System.Windows.Forms.RadioButton();
            this.rbR7X = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbVersion = new System.Windows.Forms.TextBox();
            this.tbMachine = new System.Windows.Forms.TextBox();
            this.comManager1 = new ComManager();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btDownload
            // 
            this.btDownload.Font = new System.Drawing.Font("宋体", 9F);
            this.btDownload.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.btDownload.Location = new System.Drawing.Point(271, 321);
            this.btDownload.Name = "btDownload";
            this.btDownload.Size = new System.Drawing.Size(106, 26);
            this.btDownload.TabIndex = 10;
            this.btDownload.Text = "更新";
            this.btDownload.UseVisualStyleBackColor = true;
            this.btDownload.Click += new System.EventHandler(this.btDownload_Click);
            // 
            // fileMenu
            // 
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // textBoxShowStdRet
            // 
            this.textBoxShowStdRet.Location = new System.Drawing.Point(621, 214);
            this.textBoxShowStdRet.Multiline = true;
            this.textBoxShowStdRet.Name = "textBoxShowStdRet";
            this.textBoxShowStdRet.Size = new System.Drawing.Size(408, 111);
            this.textBoxShowStdRet.TabIndex = 12;
            // 
            // textBoxShowErrRet
            // 
            this.textBoxShowErrRet.Location = new System.Drawing.Point(621, 355);
            this.textBoxShowErrRet.Multiline = true;
            this.textBoxShowErrRet.Name = "textBoxShowErrRet";
            this.textBoxShowErrRet.Size = new System.Drawing.Size(408, 111);
            this.textBoxShowErrRet.TabIndex = 13;
            // 
            // pBar
            // 
            this.pBar.Location = new System.Drawing.Point(9, 321);
            this.pBar.Maximum = 50;
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(254, 28);
            this.pBar.TabIndex = 14;
            // 
            // lMessage
            // 
            this.lMessage.AutoSize = true;
            this.lMessage.Font = new System.Drawing.Font("宋体", 9F);
            this.lMessage.ForeColor = System.Drawing.Color.Red;
            this.lMessage.Location = new System.Drawing.Point(6, 354);
            this.lMessage.Name = "lMessage";
            this.lMessage.Size = new System.Drawing.Size(41, 12);
            this.lMessage.TabIndex = 15;
            this.lMessage.Text = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 22);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // lTitle
            // 
            this.lTitle.AutoSize = true;
            this.lTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.lTitle.Font = new System.Drawing.Font("Calibri", 18F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lTitle.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.lTitle.Location = new System.Drawing.Point(199, 5);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(169, 29);
            this.lTitle.TabIndex = 18;
            this.lTitle.Text = "STM32 IAP V1.1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panel1.Controls.Add(this.lTitle);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.panel1.Location = new System.Drawing.Point(-3, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(399, 47);
            this.panel1.TabIndex = 23;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // btClose
            // 
            this.btClose.Font = new System.Drawing.Font("宋体", 9F);
            this.btClose.Location = new System.Drawing.Point(271, 385);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(106, 26);
            this.btClose.TabIndex = 24;
            this.btClose.Text = "关闭";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // tbFilename
            // 
            this.tbFilename.Location = new System.Drawing.Point(16, 103);
            this.tbFilename.Name = "tbFilename";
            this.tbFilename.Size = new System.Drawing.Size(360, 21);
            this.tbFilename.TabIndex = 25;
            // 
            // lPath
            // 
            this.lPath.AutoSize = true;
            this.lPath.Location = new System.Drawing.Point(14, 65);
            this.lPath.Name = "lPath";
            this.lPath.Size = new System.Drawing.Size(53, 12);
            this.lPath.TabIndex = 26;
            this.lPath.Text = "固件路径";
            // 
            // btChoice
            // 
            this.btChoice.Location = new System.Drawing.Point(271, 60);
            this.btChoice.Name = "btChoice";
            this.btChoice.Size = new System.Drawing.Size(105, 23);
            this.btChoice.TabIndex = 27;
            this.btChoice.Text = "选择";
            this.btChoice.UseVisualStyleBackColor = true;
            this.btChoice.Click += new System.EventHandler(this.btChoice_Click);
            // 
            // lMB
            // 
            this.lMB.AutoSize = true;
            this.lMB.Location = new System.Drawing.Point(14, 220);
            this.lMB.Name = "lMB";
            this.lMB.Size = new System.Drawing.Size(53, 12);
            this.lMB.TabIndex = 28;
            this.lMB.Text = "主板类型";
            // 
            // rbR71
            // 
            this.rbR71.AutoSize = true;
            this.rbR71.Location = new System.Drawing.Point(140, 218);
            this.rbR71.Name = "rbR71";
            this.rbR71.Size = new System.Drawing.Size(41, 16);
            this.rbR71.TabIndex = 29;
            this.rbR71.Text = "R71";
            this.rbR71.UseVisualStyleBackColor = true;
            this.rbR71.Visible = false;
            // 
            // rbR7X
            // 
            this.rbR7X.AutoSize = true;
            this.rbR7X.Checked = true;
            this.rbR7X.Location = new System.Drawing.Point(254, 218);
            this.rbR7X.Name = "rbR7X";
            this.rbR7X.Size = new System.Drawing.Size(41, 16);
            this.rbR7X.TabIndex = 30;
            this.rbR7X.TabStop = true;
            this.rbR7X.Text = "R7X";
            this.rbR7X.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 148);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 31;
            this.label1.Text = "固件版本";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(183, 148);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 32;
            this.label2.Text = "适配机型";
            // 
            // tbVersion
            // 
            this.tbVersion.Location = new System.Drawing.Point(16, 173);
            this.tbVersion.Name = "tbVersion";
            this.tbVersion.ReadOnly = true;
            this.tbVersion.Size = new System.Drawing.Size(132, 21);
            this.tbVersion.TabIndex = 33;
            // 
            // tbMachine
            // 
            this.tbMachine.Location = new System.Drawing.Point(182, 173);
            this.tbMachine.Name = "tbMachine";
            this.tbMachine.ReadOnly = true;
            this.tbMachine.Size = new System.Drawing.Size(194, 21);
            this.tbMachine.TabIndex = 34;
            // 
            // comManager1
            // 
            this.comManager1.Baud = "57600";
            this.comManager1.COM = "COM10";
            this.comManager1.Location = new System.Drawing.Point(16, 261);
            this.comManager1.Name = "comManager1";
            this.comManager1.Size = new System.Drawing.Size(365, 36);
            this.comManager1.TabIndex = 9;
            // 
            // main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 429);
            this.ControlBox = false;
            this.Controls.Add(this.tbMachine);
            this.Controls.Add(this.tbVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbR7X);
            this.Controls.Add(this.rbR71);
            this.Controls.Add(this.lMB);
            this.Controls.Add(this.btChoice);
            this.Controls.Add(this.lPath);
            this.Controls.Add(this.tbFilename);
            this.Controls.Add(this.pBar);
            this.Controls.Add(this.btDownload);
            this.Controls.Add(this.lMessage);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBoxShowStdRet);
            this.Controls.Add(this.comManager1);
            this.Controls.Add(this.textBoxShowErrRet);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
