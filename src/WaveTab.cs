using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Un4seen.Bass;
using Un4seen.Bass.Misc;
using Un4seen.Bass.AddOn.Enc;
using System.Collections.Generic;
using Un4seen.Bass.AddOn.Tags;
using System.Threading;


namespace AudioTranscoder
{
	public partial class WaveTab : UserControl
	{
		public WaveTab()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Sets the source, works out the output path and starts the waveform render. For CD audio
		/// this shows dialogs while the control is being built.
		/// </summary>
		public WaveTab(string file , string encoder)
		{
			InitializeComponent();
			//don't reset this when done
			txtFileToEncode.Text = file;
			_fileNameInput = file;
			// Lowercased because it is both the output extension and the key matched in
			// FetchEncoder.
			_encoder = encoder.ToLower();
			lblEncodingStatus.Text = "Opened " + Path.GetFileName(file);
			// Returns empty when a CD source's folder dialog is cancelled, and IsUiReadyToEncode
			// then refuses to encode.
			DoOutputFile();
			GetWaveForm();
		}
		// declare our variables
		private string _fileNameInput;
		private string _fileNameOutput;
		private string _encoder;
		private Thread encodingThread;
		private int _encHandle;


		private Un4seen.Bass.AddOn.Tags.TAG_INFO _tagInfo;
		public string[] _args;

		private int _deviceLatencyBytes = 0; // device latency in bytes

		// zoom positioning
		private bool _zoomed = false;
		
		private int _zoomStart = -1;
		private long _zoomStartBytes = -1;
		private int _zoomEnd = -1;
		private float _zoomDistance = 5; // zoom dist in seconds

		// WaveForm related
		private WaveForm WF2; // calculates the WaveForm data.
		private int _stream; // the music  stream
		private int _wmaPlugIn;
		private Dictionary<int, string> loadedPlugIns;
		private int _pluginFx;
		private int _pluginEnc;
		private bool _wmaLossless;
		public bool _done = false;

		

		string DoOutputFile()
		{
			_fileNameOutput = GetOutputFileDestination();
			txtDestination.Text = _fileNameOutput;
			return _fileNameOutput;

		}

		/// <summary>
		/// Returns a filename to write the output to, restricted by our settings and UI.
		/// 
		/// Audio on a CD can't be written back to its source, so the user is asked
		/// for a folder to write the new encoded file to.
		/// 	
		/// </summary>
		/// <returns>the file name to write the encoding results to, or empty if it's on a CD (and the user chose
		/// not to pick a new directory to encode to).</returns>
		string GetOutputFileDestination()
		{
			string dest = string.Empty;
			// Only the first character of the full path's root is used as the drive name. A network
			// share (\\server\share) has no drive letter and is never a CD.
			string root = Path.GetPathRoot(Path.GetFullPath(_fileNameInput));
			DriveInfo drive = root.StartsWith("\\") ? null : new DriveInfo(root.Substring(0, 1));
			if (drive != null && drive.DriveType == DriveType.CDRom)
			{
				MessageBox.Show("You've selected audio from a CD. We can't write to your CD, so please choose a folder for the new file.", "Choose a folder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				FolderBrowserDialog folderBrowser = new FolderBrowserDialog()
				{
					SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic)
				};
				if (folderBrowser.ShowDialog() == DialogResult.OK)
				{
					// Example: source "Track01.cda" with "mp3" gives the chosen folder, a
					// backslash, the prefix, then "Track01.mp3".
					dest = folderBrowser.SelectedPath + "\\" + Properties.Resources.OutputPrefix + Path.ChangeExtension(Path.GetFileName(_fileNameInput),"." + _encoder);
				}
				else
				{
					//return empty string - caller will check this and abort encoding thread if needed
					MessageBox.Show("C'mon... a bit of cooperation perhaps? Sigh... Oh well...", "Huh?", MessageBoxButtons.OK, MessageBoxIcon.Question);
					
				}
			}
			else
			{
                // Example: "C:\Music\a.flac" with "mp3" gives "C:\Music\" plus the prefix plus
                // "a.mp3".
                dest = Path.Combine(Path.GetDirectoryName(_fileNameInput) , Properties.Resources.OutputPrefix + Path.ChangeExtension(Path.GetFileName(_fileNameInput) , "." + _encoder));
			}
			return dest;
		}

		// set up the WaveForm renderer
		private void GetWaveForm()
		{
			// reset zoom
			_zoomStart = -1;
			_zoomStartBytes = -1;
			_zoomEnd = -1;
			_zoomed = false;

			WF2 = new WaveForm(_fileNameInput , new WAVEFORMPROC(MyWaveFormCallback), this);
			// 0.03 s per frame, so the 5 s zoom window is about 167 frames.
			WF2.FrameResolution = 0.03f;
			WF2.CallbackFrequency = 2000; // 2 sec or every 10%
			WF2.DrawGradient = true;
			WF2.DrawCenterLine = false;

			WF2.ColorBackground = Color.WhiteSmoke;
			WF2.ColorLeft = Color.Gainsboro;
			WF2.ColorLeftEnvelope = Color.Gray;
			WF2.ColorRight = Color.LightGray;
			WF2.ColorRightEnvelope = Color.DimGray;

			WF2.ColorMarker = Color.DarkBlue;
			WF2.DrawWaveForm = WaveForm.WAVEFORMDRAWTYPE.Stereo;
			WF2.DrawMarker = WaveForm.MARKERDRAWTYPE.Line | WaveForm.MARKERDRAWTYPE.Name;
			WF2.MarkerLength = 0.75f;
			// Renders in the background, and each callback redraws what is done so far.
			WF2.RenderStart(true, BASSFlag.BASS_DEFAULT);
		}

		// WaveForm finished renderer
		private void MyWaveFormCallback(int framesDone, int framesTotal, TimeSpan elapsedTime, bool finished)
		{
			if (finished)
			{
				// some demo CUE points (replace them with your own)
				long cps = 0, cpe = 0;
				// Cue points need the complete wave data, so they are only taken on the final
				// callback.
				WF2.GetCuePoints(ref cps, ref cpe, -25, -42, -1, -1);
			}
			DrawWave();
		}

		// event to draw a Position line (only needed if no x,y is given for the DrawMarker)
		private void DrawWavePosition(long pos, long len)
		{
			// A zero length would make bytesPerPixel zero. Clearing Image leaves only the waveform
			// background.
			if (len == 0 || pos < 0)
			{
				pbxWaveform.Image = null;
				return;
			}

			// zoomer help :-)
			// when zoomed - check if marker is visible
			// when not visible - move window :-)

			Bitmap bitmap = null;
			Graphics graphics = null;
			Pen pen = null;
			double bytesPerPixel = 0;
			try
			{
				if (_zoomed == true)
				{
					// When zoomed, pixels map onto the zoom window, not the whole stream.
					len = WF2.Frame2Bytes(_zoomEnd) - _zoomStartBytes;
					// When the marker enters the window's last 10 frames, the window moves so the
					// marker sits 10 frames from its left edge.
					long marginBytes = 10 * WF2.Wave.bpf;
					if (pos > _zoomStartBytes + len - marginBytes)
					{
						_zoomStart = WF2.Position2Frames(pos - marginBytes);
						_zoomStartBytes = WF2.Frame2Bytes(_zoomStart);
						_zoomEnd = _zoomStart + WF2.Position2Frames(_zoomDistance) - 1;
						// Past the end, the window is pinned to the last frame and its start is
						// moved back to keep its width. It stops at 0 for waves shorter than the
						// zoom distance.
						if (_zoomEnd >= WF2.Wave.data.Length)
						{
							_zoomEnd = WF2.Wave.data.Length - 1;
							_zoomStart = _zoomEnd - WF2.Position2Frames(_zoomDistance) + 1;
							if (_zoomStart < 0) _zoomStart = 0;
							_zoomStartBytes = WF2.Frame2Bytes(_zoomStart);
							len = WF2.Frame2Bytes(_zoomEnd) - _zoomStartBytes;
						}
						DrawWave();
					}
					// Makes the position relative to the window's left edge.
					pos -= _zoomStartBytes;
					bytesPerPixel = (double)len / pbxWaveform.Width;
				}
				else {
					bytesPerPixel = (double)len / pbxWaveform.Width;
				}

				// correct the position for the wave display
				pos -= _deviceLatencyBytes;

				pen = new Pen(Color.Red);

				bitmap = new Bitmap(pbxWaveform.Width , pbxWaveform.Height);
				graphics = Graphics.FromImage(bitmap);
				graphics.Clear(Color.Black);

				// Example: width 500 and len 1,000,000 bytes give 2000 bytes per pixel, so pos
				// 500,000 lands at x = 250.
				int x = (int)Math.Round(pos / bytesPerPixel);
				graphics.DrawLine(pen, x, 0, x, pbxWaveform.Height - 1);

				// make black areas transparent - the little trick to overlay the WaveForm and Position marker
				bitmap.MakeTransparent(Color.Black);
			}
			catch
			{
				// Any drawing failure removes the marker overlay instead of throwing.
				bitmap = null;
			}
			finally
			{
				// The bitmap is not disposed here because it becomes pbxWaveform.Image.
				if (pen != null) pen.Dispose();
				if (graphics != null) graphics.Dispose();
			}

			pbxWaveform.Image = bitmap;
		}


		// paint the new WaveForm bmp
		private void pbxWaveform_Resize(object sender, EventArgs e)
		{
			DrawWave();
		}

		private delegate void disableUiBeforeEncodingDelegate();
		private delegate void reenableUiAfterEncodingDelegate();
		private delegate void updateEncodingStatusLabelTextDelegate(string newText);

		// paint routine
		private void DrawWave()
		{
			if (WF2 != null)
			{
				pbxWaveform.BackgroundImage = WF2.CreateBitmap(pbxWaveform.Width, pbxWaveform.Height, _zoomStart, _zoomEnd, true);
			}
			else
			{
				pbxWaveform.BackgroundImage = null;
			}
		}
		// zoom button clicked
		private void buttonZoom_Click(object sender, EventArgs e)
		{
			if (WF2 == null) return;
			// Unzooming restores the -1 sentinels so the whole wave is drawn.
			if (_zoomed == true) { _zoomStart = -1; _zoomStartBytes = -1; _zoomEnd = -1; }
			else
			{
               long pos = Bass.BASS_ChannelGetPosition(_stream);
				_zoomStart = WF2.Position2Frames(pos);
				_zoomStartBytes = WF2.Frame2Bytes(_zoomStart);
				_zoomEnd = _zoomStart + WF2.Position2Frames(_zoomDistance) - 1;
				// Moves the window back so it ends on the last frame, but not before frame 0.
				if (_zoomEnd >= WF2.Wave.data.Length)
				{
					_zoomEnd = WF2.Wave.data.Length - 1;
					_zoomStart = _zoomEnd - WF2.Position2Frames(_zoomDistance) + 1;
					if (_zoomStart < 0) _zoomStart = 0;
					_zoomStartBytes = WF2.Frame2Bytes(_zoomStart);
				}
			}
			_zoomed = !_zoomed;
			DrawWave();
		}

		// main picture clicked - set new pos.
		private void pbxWaveform_MouseDown(object sender, MouseEventArgs e)
		{
			if (WF2 == null) return;
			WF2.GetBytePositionFromX(e.X, pbxWaveform.Width, _zoomStart, _zoomEnd);
		}

		///Call this to begin encoding
		public void EncodeNow()
		{
			if (!IsUiReadyToEncode())
			{
				MessageBox.Show("Please check that all the required inputs are completed:" + Environment.NewLine + Environment.NewLine + " * Input" + Environment.NewLine + " * Output " + Environment.NewLine + " * Encoder format" + Environment.NewLine + " * Encoder quality", "Need Inputs Completed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Nothing to encode: the tab counts as done, so the window's controls come back.
				_done = true;
				return;
			}
			// Cleared for this run; reenableUiAfterEncoding sets it again when the run ends.
			_done = false;
			disableUiBeforeEncoding();
			// Background thread, so closing the application does not wait for an encode in
			// progress.
			encodingThread = new Thread(new ParameterizedThreadStart(EncodeToXXT));
			encodingThread.IsBackground = true;
			// The encoder name reaches EncodeToXXT as the thread argument.
			encodingThread.Start(_encoder);
		}

		private void disableUiBeforeEncoding()
		{
			// Only direct children of this control are changed.
			foreach (Control control in this.Controls)
			{
				if (control.InvokeRequired)
				{
					disableUiBeforeEncodingDelegate d = new disableUiBeforeEncodingDelegate(disableUiBeforeEncoding);
					control.Invoke(d);
				}
				else {
					control.Enabled = false;
				}
			}
		}

		private void reenableUiAfterEncoding()
		{
			foreach (Control control in this.Controls)
			{
				if (control.InvokeRequired)
				{
					reenableUiAfterEncodingDelegate d = new reenableUiAfterEncodingDelegate(reenableUiAfterEncoding);
					control.Invoke(d);
				} else {
					control.Enabled = true;
					// Public flag that callers can poll to learn that encoding has finished.
					_done = true;
				}
			}
		}

		private bool IsUiReadyToEncode()
		{
			return ((txtFileToEncode.Text.Length > 0
				&& File.Exists(txtFileToEncode.Text)
				&& txtDestination.Text.Length > 0
				&& _encoder.Length > 0)); // have an encoding chosen
		}

		/// <summary>
		///  Handles logic of encoding file to new xxx file type required
		/// </summary>
		/// <param name="obj">Type of file we want to encode to</param>
		private void EncodeToXXT(object obj)
		{
			// get start time so we can see how long this took us
			TimeSpan start = new TimeSpan(DateTime.Now.Ticks);
			string type = (string)obj;
			updateEncodingStatusLabelText("");
			// Any earlier stream is freed before a new decode stream is opened on the same field.
			Bass.BASS_StreamFree(_stream);
			if (_fileNameInput != string.Empty)
			{
				updateEncodingStatusLabelText("Encoding started...");
				// FLOAT matches the float buffer. DECODE means data is pulled with ChannelGetData,
				// not played. PRESCAN gives an exact length for the progress figure.
				_stream = Bass.BASS_StreamCreateFile(_fileNameInput, 0, 0, BASSFlag.BASS_SAMPLE_FLOAT | BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_STREAM_PRESCAN);
				// A file the library can't decode gives no stream: nothing is encoded.
				if (_stream == 0)
				{
					updateEncodingStatusLabelText("Encoding failed: " + Bass.BASS_ErrorGetCode());
					reenableUiAfterEncoding();
					return;
				}

                //Run some simple tests of data in the stream
                BASS_CHANNELINFO info = new BASS_CHANNELINFO();
                // These values only go to the console and do not affect encoding.
                Bass.BASS_ChannelGetInfo(_stream , info);

                System.Console.WriteLine(info.freq.ToString() + " FREQUENCY");
                System.Console.WriteLine(info.origres.ToString() + " Original RESOLUTION");
                System.Console.WriteLine(info.Is8bit.ToString() + " 8 bit");
                System.Console.WriteLine(info.Is32bit.ToString() + " 32 bit");
                System.Console.WriteLine(info.flags.ToString() + " FLAGS");



				object encoder;
				// The encoders are bound to _stream, so this must come after the stream is
				// created.
				FetchEncoder(type , out encoder);
				IBaseEncoder baseEnc = encoder as IBaseEncoder;
				
				// do actual encoding
				_tagInfo = new Un4seen.Bass.AddOn.Tags.TAG_INFO(_fileNameInput);
				// If reading tags fails, _tagInfo keeps what its constructor filled in. The credit
				// line is added either way.
				if (Un4seen.Bass.AddOn.Tags.BassTags.BASS_TAG_GetFromFile(_stream, _tagInfo))
				{
					_tagInfo.encodedby = "Encoded by - http://encoder-site.example";
					_tagInfo.comment += "\r\nEncoded by - http://encoder-site.example";
					baseEnc.TAGs = _tagInfo;
				}
				else
				{
					_tagInfo.encodedby = "Encoded by - http://encoder-site.example";
					_tagInfo.comment += "\r\nEncoded by - http://encoder-site.example";
					baseEnc.TAGs = _tagInfo;
				}

				// With no callback, the encoder is fed whatever ChannelGetData decodes in the loop
				// below.
				baseEnc.Start(null, IntPtr.Zero, false);

				// A decode stream reports playing until its end is reached.
				while(Bass.BASS_ChannelIsActive(_stream) == BASSActive.BASS_ACTIVE_PLAYING)
				{
					// push data into encoder
					Bass.BASS_ChannelGetData(_stream, _encBufferF, 65536);

					long streamLength = Bass.BASS_ChannelGetLength(_stream);
					long progPos = Bass.BASS_ChannelGetPosition(_stream);
					// Example: position 2,500,000 of 10,000,000 bytes shows 25.00 %.
					updateEncodingStatusLabelText(String.Format("Encoding : {0:P}" , (float)progPos / streamLength));
				}

				// Stop comes before freeing the stream so the encoder can finish the file.
				baseEnc.Stop();
				Bass.BASS_StreamFree(_stream);
				
				TimeSpan end = new TimeSpan(DateTime.Now.Ticks);
				TimeSpan took = end.Subtract(start);
				// Example: 1 min 5.250 s shows "1:5.250 s"; under a minute it shows "5.250 s".
				updateEncodingStatusLabelText(String.Format("Finished encoding in: {0}{1}{2}{3}{4}.{5:000} s",  
					took.Hours > 0 ? took.Hours.ToString() : "",
					took.Hours > 0 ? ":" : "" ,
					took.Minutes > 0 ? took.Minutes.ToString() : "",
					took.Minutes > 0 ? ":" : "" ,
					took.Seconds , took.Milliseconds));

				reenableUiAfterEncoding();


			}
		}

		private void updateEncodingStatusLabelText(string newText)
		{
			// Calls from the worker thread are marshalled to the UI thread, and Invoke waits until
			// the label is set.
			if (lblEncodingStatus.InvokeRequired)
			{
				updateEncodingStatusLabelTextDelegate d = new updateEncodingStatusLabelTextDelegate(updateEncodingStatusLabelText);
				lblEncodingStatus.Invoke(d, new object[] { newText });
			}
			else {
				lblEncodingStatus.Text = newText;
			}
		}

		void FetchEncoder(string encoderType , out object encoder)
		{
			// An unrecognised type leaves encoder null.
			encoder = null;
			switch(encoderType.ToLower())
			{
				case "flac":
				{
					EncoderFLAC enc = new EncoderFLAC(_stream);
					enc.EncoderHandle = _encHandle;
					enc.InputFile = null;
					enc.OutputFile = _fileNameOutput;
					// 8 is the highest FLAC compression level.
					enc.FLAC_CompressionLevel = 8;
					encoder = enc;
					break;
				}
				case "mp3":
				{
					var enc = new EncoderLAME(_stream);
					enc.EncoderHandle = _encHandle;
					enc.InputFile = null;
					enc.OutputFile = _fileNameOutput;
					enc.LAME_Bitrate = 256;
                    enc.LAME_Quality = EncoderLAME.LAMEQuality.Extreme_noquotes;
					enc.LAME_Mode = EncoderLAME.LAMEMode.Default;
					encoder = enc;
					break;
				}
				case "wav":
				{
					var enc = new EncoderWAV(_stream);
					enc.EncoderHandle = _encHandle;
					enc.InputFile = null;
					enc.OutputFile = _fileNameOutput;
					encoder = enc;
					break;
				}
				case "ogg":
				{
					var enc = new EncoderOGG(_stream);
					enc.EncoderHandle = _encHandle;
					enc.InputFile = null;
					enc.OutputFile = _fileNameOutput;
					enc.OGG_Quality = 8.0f;
					enc.OGG_UseQualityMode = true;
					encoder = enc;
					break;
				}
				case "wma":
				{
					var enc = new EncoderWMA(_stream);
					enc.EncoderHandle = _encHandle;
					enc.InputFile = null;
					enc.OutputFile = _fileNameOutput;
					if (_wmaLossless)
					{
						enc.WMA_UseVBR = true;
						enc.WMA_VBRQuality = 100;
					}
					else
					{
						enc.WMA_Bitrate = 256;
					}
					encoder = enc;
					break;
				}
				default:
				{
					break;
				}
			}
		}
	}
}
