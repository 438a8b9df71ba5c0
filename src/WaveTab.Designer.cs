namespace AudioTranscoder
{
	partial class WaveTab
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer's component container before the base control cleans up.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pbxWaveform = new System.Windows.Forms.PictureBox();
			this.lblDestination = new System.Windows.Forms.Label();
			this.lblSource = new System.Windows.Forms.Label();
			this.txtDestination = new System.Windows.Forms.TextBox();
			this.txtFileToEncode = new System.Windows.Forms.TextBox();
			this.lblEncodingStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbxWaveform)).BeginInit();
			this.SuspendLayout();
			// 
			// pbxWaveform
			// 
			this.pbxWaveform.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pbxWaveform.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbxWaveform.Location = new System.Drawing.Point(3, 87);
			this.pbxWaveform.Name = "pbxWaveform";
			this.pbxWaveform.Size = new System.Drawing.Size(495, 50);
			this.pbxWaveform.TabIndex = 51;
			this.pbxWaveform.TabStop = false;
			// 
			// lblDestination
			// 
			this.lblDestination.AutoSize = true;
			this.lblDestination.Location = new System.Drawing.Point(3, 32);
			this.lblDestination.Name = "lblDestination";
			this.lblDestination.Size = new System.Drawing.Size(39, 13);
			this.lblDestination.TabIndex = 54;
			this.lblDestination.Text = "Output";
			// 
			// lblSource
			// 
			this.lblSource.AutoSize = true;
			this.lblSource.Location = new System.Drawing.Point(3, 6);
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(31, 13);
			this.lblSource.TabIndex = 55;
			this.lblSource.Text = "Input";
			// 
			// txtDestination
			// 
			this.txtDestination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDestination.Location = new System.Drawing.Point(95, 29);
			this.txtDestination.Name = "txtDestination";
			this.txtDestination.ReadOnly = true;
			this.txtDestination.Size = new System.Drawing.Size(403, 20);
			this.txtDestination.TabIndex = 52;
			this.txtDestination.TabStop = false;
			this.txtDestination.Text = "Output file...";
			// 
			// txtFileToEncode
			// 
			this.txtFileToEncode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtFileToEncode.Location = new System.Drawing.Point(95, 3);
			this.txtFileToEncode.Name = "txtFileToEncode";
			this.txtFileToEncode.ReadOnly = true;
			this.txtFileToEncode.Size = new System.Drawing.Size(403, 20);
			this.txtFileToEncode.TabIndex = 53;
			this.txtFileToEncode.TabStop = false;
			this.txtFileToEncode.Text = "Input file...";
			// 
			// lblEncodingStatus
			// 
			this.lblEncodingStatus.AutoSize = true;
			this.lblEncodingStatus.Location = new System.Drawing.Point(3, 60);
			this.lblEncodingStatus.Name = "lblEncodingStatus";
			this.lblEncodingStatus.Size = new System.Drawing.Size(85, 13);
			this.lblEncodingStatus.TabIndex = 56;
			this.lblEncodingStatus.Text = "Encoding Status";
			// 
			// WaveTab
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblEncodingStatus);
			this.Controls.Add(this.lblDestination);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.txtDestination);
			this.Controls.Add(this.txtFileToEncode);
			this.Controls.Add(this.pbxWaveform);
			this.Name = "WaveTab";
			this.Size = new System.Drawing.Size(501, 140);
			((System.ComponentModel.ISupportInitialize)(this.pbxWaveform)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PictureBox pbxWaveform;
		private System.Windows.Forms.Label lblDestination;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.TextBox txtDestination;
		private System.Windows.Forms.TextBox txtFileToEncode;
		/// <summary>
		/// 65536 floats is 256 KB, more than each 65536-byte ChannelGetData call fills.
		/// </summary>
		private float[] _encBufferF = new float[65536]; // buffer for channel data to be encoded
		private System.Windows.Forms.Label lblEncodingStatus;
	}
}
