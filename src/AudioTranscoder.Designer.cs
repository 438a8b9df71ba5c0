namespace AudioTranscoder
{
    partial class AudioTranscoder
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioTranscoder));
            this.cbxEncodingFormat = new System.Windows.Forms.ComboBox();
            this.lblEncodingFormat = new System.Windows.Forms.Label();
            this.lblDestination = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.txtDestination = new System.Windows.Forms.TextBox();
            this.txtFileToEncode = new System.Windows.Forms.TextBox();
            this.lblEncodingStatus = new System.Windows.Forms.Label();
            this.pbxWaveform = new System.Windows.Forms.PictureBox();
            this.btnEncodeNow = new System.Windows.Forms.Button();
            this.ofdFile = new System.Windows.Forms.OpenFileDialog();
            this.tabWaves = new System.Windows.Forms.TabControl();
            this.lblMultiple = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbxWaveform)).BeginInit();
            this.SuspendLayout();
            // 
            // cbxEncodingFormat
            // 
            this.cbxEncodingFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxEncodingFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxEncodingFormat.FormattingEnabled = true;
            this.cbxEncodingFormat.Items.AddRange(new object[] {
            "FLAC",
            "MP3",
            "WMA",
            "WAV",
            "OGG"});
            this.cbxEncodingFormat.Location = new System.Drawing.Point(103, 93);
            this.cbxEncodingFormat.Name = "cbxEncodingFormat";
            this.cbxEncodingFormat.Size = new System.Drawing.Size(476, 21);
            this.cbxEncodingFormat.TabIndex = 1;
            this.cbxEncodingFormat.SelectedIndexChanged += new System.EventHandler(this.cbxEncodingFormat_SelectedIndexChanged);
            // 
            // lblEncodingFormat
            // 
            this.lblEncodingFormat.AutoSize = true;
            this.lblEncodingFormat.Location = new System.Drawing.Point(11, 96);
            this.lblEncodingFormat.Name = "lblEncodingFormat";
            this.lblEncodingFormat.Size = new System.Drawing.Size(87, 13);
            this.lblEncodingFormat.TabIndex = 45;
            this.lblEncodingFormat.Text = "Encoding Format";
            // 
            // lblDestination
            // 
            this.lblDestination.AutoSize = true;
            this.lblDestination.Location = new System.Drawing.Point(212, 189);
            this.lblDestination.Name = "lblDestination";
            this.lblDestination.Size = new System.Drawing.Size(39, 13);
            this.lblDestination.TabIndex = 43;
            this.lblDestination.Text = "Output";
            this.lblDestination.Visible = false;
            // 
            // lblSource
            // 
            this.lblSource.AutoSize = true;
            this.lblSource.Location = new System.Drawing.Point(212, 163);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(31, 13);
            this.lblSource.TabIndex = 44;
            this.lblSource.Text = "Input";
            this.lblSource.Visible = false;
            // 
            // txtDestination
            // 
            this.txtDestination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDestination.Location = new System.Drawing.Point(304, 186);
            this.txtDestination.Name = "txtDestination";
            this.txtDestination.ReadOnly = true;
            this.txtDestination.Size = new System.Drawing.Size(37, 20);
            this.txtDestination.TabIndex = 41;
            this.txtDestination.TabStop = false;
            this.txtDestination.Text = "Then choose a format & click Encode Now!";
            this.txtDestination.Visible = false;
            this.txtDestination.TextChanged += new System.EventHandler(this.txtDestination_TextChanged);
            // 
            // txtFileToEncode
            // 
            this.txtFileToEncode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileToEncode.Location = new System.Drawing.Point(304, 160);
            this.txtFileToEncode.Name = "txtFileToEncode";
            this.txtFileToEncode.ReadOnly = true;
            this.txtFileToEncode.Size = new System.Drawing.Size(37, 20);
            this.txtFileToEncode.TabIndex = 42;
            this.txtFileToEncode.TabStop = false;
            this.txtFileToEncode.Text = "Drag & drop a file anywhere.";
            this.txtFileToEncode.Visible = false;
            // 
            // lblEncodingStatus
            // 
            this.lblEncodingStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEncodingStatus.AutoSize = true;
            this.lblEncodingStatus.Location = new System.Drawing.Point(33, 252);
            this.lblEncodingStatus.Name = "lblEncodingStatus";
            this.lblEncodingStatus.Size = new System.Drawing.Size(85, 13);
            this.lblEncodingStatus.TabIndex = 51;
            this.lblEncodingStatus.Text = "Encoding Status";
            this.lblEncodingStatus.Visible = false;
            // 
            // pbxWaveform
            // 
            this.pbxWaveform.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pbxWaveform.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbxWaveform.Location = new System.Drawing.Point(462, 247);
            this.pbxWaveform.Name = "pbxWaveform";
            this.pbxWaveform.Size = new System.Drawing.Size(118, 43);
            this.pbxWaveform.TabIndex = 50;
            this.pbxWaveform.TabStop = false;
            this.pbxWaveform.Visible = false;
            // 
            // btnEncodeNow
            // 
            this.btnEncodeNow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEncodeNow.Location = new System.Drawing.Point(12, 311);
            this.btnEncodeNow.Name = "btnEncodeNow";
            this.btnEncodeNow.Size = new System.Drawing.Size(570, 23);
            this.btnEncodeNow.TabIndex = 2;
            this.btnEncodeNow.Text = "Encode Now!";
            this.btnEncodeNow.UseVisualStyleBackColor = true;
            this.btnEncodeNow.Click += new System.EventHandler(this.btnEncodeNowMultiple_Click);
            // 
            // tabWaves
            // 
            this.tabWaves.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabWaves.Location = new System.Drawing.Point(14, 120);
            this.tabWaves.Name = "tabWaves";
            this.tabWaves.SelectedIndex = 0;
            this.tabWaves.Size = new System.Drawing.Size(570, 186);
            this.tabWaves.TabIndex = 52;
            // 
            // lblMultiple
            // 
            this.lblMultiple.AutoEllipsis = true;
            this.lblMultiple.Location = new System.Drawing.Point(12, 9);
            this.lblMultiple.Name = "lblMultiple";
            this.lblMultiple.Size = new System.Drawing.Size(567, 81);
            this.lblMultiple.TabIndex = 53;
            this.lblMultiple.Text = "1. Select an encoding format\r\n2. Drag & drop files anywhere\r\n3. Repeat 1 & 2 if you want other encoding formats\r\n4. Click Encode Now! button\r\n5. Wait for files to finish encoding";
            // 
            // AudioTranscoder
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 346);
            this.Controls.Add(this.lblMultiple);
            this.Controls.Add(this.tabWaves);
            this.Controls.Add(this.lblEncodingStatus);
            this.Controls.Add(this.pbxWaveform);
            this.Controls.Add(this.btnEncodeNow);
            this.Controls.Add(this.cbxEncodingFormat);
            this.Controls.Add(this.lblEncodingFormat);
            this.Controls.Add(this.lblDestination);
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.txtDestination);
            this.Controls.Add(this.txtFileToEncode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AudioTranscoder";
            this.Text = "Contoso Audio Transcoder";
            this.Load += new System.EventHandler(this.AudioTranscoder_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.AudioTranscoder_DragDropMultiple);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.AudioTranscoder_DragOverMultiple);
            ((System.ComponentModel.ISupportInitialize)(this.pbxWaveform)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cbxEncodingFormat;
        private System.Windows.Forms.Label lblEncodingFormat;
        private System.Windows.Forms.Label lblDestination;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.TextBox txtDestination;
        private System.Windows.Forms.TextBox txtFileToEncode;
        private System.Windows.Forms.Label lblEncodingStatus;
        private System.Windows.Forms.PictureBox pbxWaveform;
        private System.Windows.Forms.Button btnEncodeNow;
        private System.Windows.Forms.OpenFileDialog ofdFile;
        private System.Windows.Forms.TabControl tabWaves;
        private System.Windows.Forms.Label lblMultiple;
    }
}
