/*
 * Queues audio files for conversion and converts them with BASS, through either a multi-file path
 * or a single-file path. In the multi-file path, each dropped file becomes a tab holding a WaveTab
 * built with the format chosen at that moment. The Encode button, whose Click is wired to
 * btnEncodeNowMultiple_Click, calls EncodeNow on every tab, and a background thread polls each
 * tab's _done flag before re-enabling the controls. In the single-file path, OpenFile records
 * _fileNameInput, derives the output path and renders a waveform, and EncodeToXXT runs on a worker
 * thread that decodes the file into the encoder FetchEncoder builds. Load must run first, because
 * it initialises BASS and its plugins, which every stream, waveform and encoder needs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Un4seen.Bass;
using Un4seen.Bass.Misc;
using Un4seen.Bass.AddOn.Enc;
using Un4seen.Bass.AddOn.Tags;

namespace AudioTranscoder
{
    public partial class AudioTranscoder : Form
    {
        /// <summary>
        /// Path of the single file being handled. Load sets it from the command line and OpenFile
        /// sets it, and GetOutputFileDestination, GetWaveForm and EncodeToXXT all read it.
        /// </summary>
        private string _fileNameInput;
        /// <summary>
        /// Worker that runs EncodeToXXT. It is a background thread, so it does not keep the process
        /// alive after the form closes.
        /// </summary>
        private Thread encodingThread;
        /// <summary>
        /// Background thread running CheckDone after the multi-file encode starts.
        /// </summary>
        private Thread enableEncoderButton;
        /// <summary>
        /// Handed as EncoderHandle to each encoder that FetchEncoder creates.
        /// </summary>
        private int _encHandle;
        private TAG_INFO _tagInfo;
        /// <summary>
        /// Read in Load, so it must be set before the form loads. Element 0 is an input path, and
        /// an optional element 1 is a format name matched against the combo box items in upper
        /// case.
        /// </summary>
        public string[] _args;
        /// <summary>
        /// Receives decoded float samples in EncodeToXXT. The length argument given to
        /// BASS_ChannelGetData is a byte count, so each call fills at most 16384 of these 65536
        /// floats.
        /// </summary>
        private float[] _encBufferF = new float[65536];
        /// <summary>
        /// Subtracted from the marker's byte position in DrawWavePosition before the position is
        /// mapped to a pixel.
        /// </summary>
        private int _deviceLatencyBytes;
        /// <summary>
        /// True while the waveform shows only the window from _zoomStart to _zoomEnd.
        /// </summary>
        private bool _zoomed;
        /// <summary>
        /// Frame indexes of the zoom window. A value of -1 for both is passed straight to
        /// CreateBitmap and means the whole wave.
        /// </summary>
        private int _zoomStart = -1, _zoomEnd = -1;
        /// <summary>
        /// Byte offset of _zoomStart. In zoomed mode DrawWavePosition subtracts it so the marker
        /// position is relative to the window.
        /// </summary>
        private long _zoomStartBytes = -1;
        /// <summary>
        /// Width of the zoom window. With a FrameResolution of 0.03 s this is about 166 frames.
        /// </summary>
        private float _zoomDistance = 5; // seconds
        /// <summary>
        /// Waveform renderer for _fileNameInput, replaced on each GetWaveForm call. It is null
        /// until a file is opened, which DrawWave, buttonZoom_Click and pbxWaveform_MouseDown
        /// check.
        /// </summary>
        private WaveForm WF2;
        /// <summary>
        /// BASS decode stream handle. EncodeToXXT frees it before and after each encode, and
        /// buttonZoom_Click reads its position.
        /// </summary>
        private int _stream;
        /// <summary>
        /// Handle returned by BASS_PluginLoad. Zero means the load failed.
        /// </summary>
        private int _wmaPlugIn;
        /// <summary>
        /// Plugin handle to file name, for every plugin found in the startup folder. It is null
        /// when none were loaded.
        /// </summary>
        private Dictionary<int, string> loadedPlugIns;
        private int _pluginFx;
        private int _pluginEnc;

        /// <summary>
        /// Output path given to the encoder by FetchEncoder. DoOutputFile, SetDestinationExtension
        /// and txtDestination_TextChanged keep it in step with txtDestination.
        /// </summary>
        private string _fileNameOutput;
        /// <summary>
        /// Chooses between quality-100 VBR and a 256 kbps bitrate when FetchEncoder builds the WMA
        /// encoder.
        /// </summary>
        private bool _wmaLossless = false;

        public AudioTranscoder()
        {
            InitializeComponent();

            // The placeholder output text matters later: SetDestinationExtension refuses to
            // rewrite a destination that still equals InitialOutputText.
            txtFileToEncode.Text = Properties.Resources.InitialInputText;
            txtDestination.Text = Properties.Resources.InitialOutputText;
        }

        private void AudioTranscoder_Load(object sender, EventArgs e)
        {
            // Selecting index 0 (FLAC) fires cbxEncodingFormat_SelectedIndexChanged. The
            // destination still holds the placeholder at that point, so its text is left alone.
            this.cbxEncodingFormat.SelectedIndex = 0;
            // Pumps pending window messages so the form can paint before the blocking BASS and
            // plugin setup below.
            Application.DoEvents();
            BassNet.Registration("<REGISTRATION_EMAIL>", "<REGISTRATION_KEY>");
            // Device -1 is the default output, at a 44100 Hz output rate. Plugins are loaded only
            // when this succeeds.
            if (Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, this.Handle)) // -1 = Default device
            {
                Un4seen.Bass.Bass.BASS_GetInfo(new BASS_INFO());
                _wmaPlugIn = Bass.BASS_PluginLoad("basswma.dll");
                // Loads every plugin DLL in the application folder and writes each loaded name to
                // the console.
                loadedPlugIns = Bass.BASS_PluginLoadDirectory(System.Windows.Forms.Application.StartupPath);

                if (loadedPlugIns != null)
                {
                    foreach (string f in loadedPlugIns.Values)
                    {
                        Console.WriteLine(f);
                    }
                }

                // load BASS_FX
                _pluginFx = Bass.BASS_PluginLoad("bass_fx.dll");

                // load BassEnc
                _pluginEnc = Bass.BASS_PluginLoad("bassenc.dll");
            }
            else
            {
                MessageBox.Show(this, "Bass_Init error!");
            }

            // Recording init is separate from playback init. A failure is reported only when the
            // error is BASS_ERROR_DEVICE, and other errors pass silently.
            if (!Bass.BASS_RecordInit(-1))
            {
                if (Bass.BASS_ErrorGetCode() == BASSError.BASS_ERROR_DEVICE)
                {
                    MessageBox.Show(this, "Your recording device is either not plugged in or is not functioning properly. \r\n\r\nError code: " + Bass.BASS_ErrorGetCode().ToString());
                }
            }

            // Command-line input is used only when the first argument names an existing file.
            if (_args.Length > 0 && File.Exists(_args[0]))
            {
                int idx = 0;

                // The second argument picks the format by matching its upper-case form, so "mp3"
                // matches "MP3" at index 1. If nothing matches, index 0 stays selected.
                if (_args.Length == 2)
                {
                    foreach (string s in cbxEncodingFormat.Items)
                    {
                        if (s == _args[1].ToUpper())
                        {
                            // Setting the index fires SelectedIndexChanged before OpenFile runs,
                            // so the output path derived next already uses this format.
                            cbxEncodingFormat.SelectedIndex = idx;
                            break;
                        }

                        idx++;
                    }
                }

                txtFileToEncode.Text = _args[0];
                _fileNameInput = _args[0];
                this.OpenFile(_fileNameInput);
                this.DoOutputFile();
                // Adding the tab queues the file for the multi-file Encode button as well.
                this.AddWaveTab(_fileNameInput);
            }
        }

        private void AudioTranscoder_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void AudioTranscoder_DragDropMultiple(object sender, DragEventArgs e)
        {
            // FileDrop data is an array of full paths. Any other kind of drop yields null and is
            // ignored.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null && files.Length > 0)
            {

                foreach (string file in files)
                {
                    // Files the validator rejects are skipped without any message.
                    bool isValid = StaticUtilities.IsFileValidForEncoder(file);

                    if (isValid)
                    {
                        // Each tab receives the format text as it is when the file is dropped.
                        // This is what lets files dropped after changing the format use a
                        // different encoder.
                        AddWaveTab(file);
                    }
                }
            }
        }

        private void AudioTranscoder_DragOverMultiple(object sender, DragEventArgs e)
        {
            // Accepts every drag. Filtering happens only when the files are dropped.
            e.Effect = DragDropEffects.All;
        }

        private void AddWaveTab(string file)
        {
            // The WaveTab fills its page. CheckDone and btnEncodeNowMultiple_Click later rely on
            // it being the page's first control.
            WaveTab tabUserControl = new WaveTab(file, cbxEncodingFormat.Text);

            var t = new TabPage();
            t.Controls.Add(tabUserControl);
            t.Text = Path.GetFileName(file);

            tabUserControl.Dock = DockStyle.Fill;
            this.tabWaves.TabPages.Add(t);

            Application.DoEvents();

            // With at least one tab and a format selected, this enables the Encode button.
            CheckUpdateEncodeButtonMultiple();
        }

        private void OpenFile(string file)
        {
            // Points the open dialog at the chosen file and its folder.
            ofdFile.FileName = file;
            ofdFile.InitialDirectory = Path.GetDirectoryName(file);

            txtFileToEncode.Text = file;
            _fileNameInput = file;
            // Moving the caret to the end and scrolling shows the file name part of a long path in
            // the narrow box.
            txtFileToEncode.SelectionStart = txtFileToEncode.Text.Length;
            txtFileToEncode.ScrollToCaret();

            this.lblEncodingStatus.Text = "Opened " + Path.GetFileName(file);

            // Must come after _fileNameInput is set, because the output path is derived from it.
            this.DoOutputFile();

            // Also depends on _fileNameInput, which the waveform renderer opens.
            GetWaveForm();
        }

        /// <summary>
        /// Updates _fileNameOutput and the destination box together. Setting the box's Text also
        /// fires txtDestination_TextChanged, which copies the same value into _fileNameOutput.
        /// </summary>
        private string DoOutputFile()
        {
            _fileNameOutput = GetOutputFileDestination();
            txtDestination.Text = _fileNameOutput;
            txtDestination.SelectionStart = txtDestination.Text.Length;
            txtDestination.ScrollToCaret();
            return _fileNameOutput;
        }

        /// <summary>
        /// Derives the output path: same folder, OutputPrefix before the name, and the format as
        /// extension. For example, with MP3 selected, "C:\Music\song.wav" becomes "C:\Music\" +
        /// prefix + "song.mp3". For CD input the user picks a folder instead, and cancelling
        /// returns an empty string.
        /// </summary>
        private string GetOutputFileDestination()
        {
            string dest = string.Empty;
            // Takes the drive letter from the full path's root; for example "D:\Music\a.wav" gives "D".
            // A network share ("\\server\share") has no drive letter and is never a CD.
            string root = Path.GetPathRoot(Path.GetFullPath(_fileNameInput));
            DriveInfo driveInfo = root.StartsWith("\\") ? null : new DriveInfo(root.Substring(0, 1));

            if (driveInfo != null && driveInfo.DriveType == DriveType.CDRom)
            {
                // Reached only for drives whose DriveType is CDRom.
                MessageBox.Show(
                    "You've selected audio from a CD. We can't write to your CD, so please choose a folder for the new file.",
                    "Choose a folder",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
                // The folder browser starts in the user's Music folder.
                folderBrowser.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    dest = folderBrowser.SelectedPath + "\\" + Properties.Resources.OutputPrefix + Path.ChangeExtension(Path.GetFileName(_fileNameInput), "." + cbxEncodingFormat.Text.ToLower());
                }
                else
                {
                    // After this message dest stays empty, so the caller shows an empty output
                    // path.
                    MessageBox.Show(
                        "C'mon... a bit of cooperation perhaps? Sigh... Oh well...",
                        "Huh?",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Question);
                }
            }
            else
            {
                // Path.ChangeExtension accepts the extension with its leading dot. Path.Combine
                // joins the folder and the prefixed name.
                dest = Path.Combine(
                      Path.GetDirectoryName(_fileNameInput),
                      Properties.Resources.OutputPrefix + Path.ChangeExtension(Path.GetFileName(_fileNameInput), "." + cbxEncodingFormat.Text.ToLower())
                      );
            }

            return dest;
        }

        private void AudioTranscoder_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }

        #region WAVEFORM
        /// <summary>
        /// Resets the zoom window before creating the new renderer, so frame indexes from a
        /// previous file are not applied to this one.
        /// </summary>
        private void GetWaveForm()
        {
            this._zoomStart = this._zoomEnd = -1;
            this._zoomed = false;
            this._zoomStartBytes = -1;

            // create a new waveform instance
            this.WF2 = new WaveForm(_fileNameInput, new WAVEFORMPROC(MyWaveFormCallback), this);
            // Each frame covers 0.03 s, about 33 frames per second of audio. Zoom widths and
            // Position2Frames results depend on this value.
            this.WF2.FrameResolution = 0.03f;
            this.WF2.CallbackFrequency = 2000;
            this.WF2.DrawGradient = true;
            this.WF2.DrawCenterLine = false;
            this.WF2.ColorBackground = Color.WhiteSmoke;
            this.WF2.ColorLeft = Color.Gainsboro;
            this.WF2.ColorLeftEnvelope = Color.Gray;
            this.WF2.ColorRight = Color.LightGray;
            this.WF2.ColorRightEnvelope = Color.DimGray;
            this.WF2.ColorMarker = Color.DarkBlue;
            this.WF2.DrawWaveForm = WaveForm.WAVEFORMDRAWTYPE.Stereo;
            this.WF2.DrawMarker = WaveForm.MARKERDRAWTYPE.Line | WaveForm.MARKERDRAWTYPE.Name;
            this.WF2.MarkerLength = 0.75f;

            // start the waveform rendering
            // because we don't want to block the App's UI, we render in background
            this.WF2.RenderStart(true, BASSFlag.BASS_DEFAULT);
        }

        /// <summary>
        /// Called during rendering and once more with finished set. Each call redraws, so the
        /// picture fills in as frames are done.
        /// </summary>
        private void MyWaveFormCallback(int framesDone, int framesTotal, TimeSpan elapsedTime, bool finished)
        {
            if (finished)
            {
                long markerIn = 0;
                long markerOut = 0;
                // Once rendering completes, cue points are detected with these threshold
                // arguments.
                WF2.GetCuePoints(ref markerIn, ref markerOut, -25.0, -42.0, -1, -1);
            }

            // re-draw
            this.DrawWave();
        }
        #endregion WAVEFORM

        #region EVENTS
        #region TIMER_GUI
        private void pbxWaveform_Resize(object sender, EventArgs e)
        {
            // re-draw
            this.DrawWave();
        }
        #endregion TIMER_GUI

        /// <summary>
        /// With _zoomStart and _zoomEnd at -1 the whole wave is drawn. Otherwise only the zoom
        /// window is drawn, scaled to the picture box.
        /// </summary>
        private void DrawWave()
        {
            if (this.WF2 != null)
            {
                // get the current waveform image
                pbxWaveform.BackgroundImage = this.WF2.CreateBitmap(pbxWaveform.Width, pbxWaveform.Height, this._zoomStart, this._zoomEnd, true);
            }
            else
            {
                pbxWaveform.BackgroundImage = null;
            }
        }

        /// <summary>
        /// Overlays a red vertical line at byte position pos of a stream of len bytes. For example,
        /// with len 1,000,000 and a width of 500 there are 2000 bytes per pixel, so pos 300,000
        /// draws at x 150.
        /// </summary>
        private void DrawWavePosition(long pos, long len)
        {
            // A zero length would make bytesPerPixel zero and the division below meaningless, so
            // the overlay is cleared instead.
            if ((len == 0) || (pos < 0))
            {
                this.pbxWaveform.Image = null;
                return;
            }
            Bitmap bmp = null;
            Graphics g = null;
            Pen pen1 = null;
            double bytesPerPixel = 0;

            try
            {
                if (this._zoomed)
                {
                    // When zoomed, the scale is the byte span of the window rather than the whole
                    // stream.
                    len = this.WF2.Frame2Bytes(this._zoomEnd) - this._zoomStartBytes;

                    int margin = 10;
                    // if the marker should be out of display -> scroll
                    if (pos > (this._zoomStartBytes + len - (margin * this.WF2.Wave.bpf)))
                    {
                        this._zoomStart = this.WF2.Position2Frames(pos - (margin * this.WF2.Wave.bpf));
                        this._zoomStartBytes = this.WF2.Frame2Bytes(this._zoomStart);
                        this._zoomEnd = this._zoomStart + this.WF2.Position2Frames(this._zoomDistance) - 1;
                        // If the window would pass the last frame, it is moved back to end there
                        // with the same width, and clamped at frame 0 for waves shorter than the
                        // window.
                        if (this._zoomEnd >= this.WF2.Wave.data.Length)
                        {
                            this._zoomEnd = this.WF2.Wave.data.Length - 1;
                            this._zoomStart = this._zoomEnd - this.WF2.Position2Frames(this._zoomDistance) + 1;
                            if (this._zoomStart < 0) this._zoomStart = 0;
                            this._zoomStartBytes = this.WF2.Frame2Bytes(this._zoomStart);
                            len = this.WF2.Frame2Bytes(this._zoomEnd) - this._zoomStartBytes;
                        }
                        // re-draw
                        this.DrawWave();
                    }

                    // Makes the position relative to the window start before the division below.
                    pos -= this._zoomStartBytes;
                    bytesPerPixel = (double)len / pbxWaveform.Width;
                }
                else
                {
                    bytesPerPixel = (double)len / pbxWaveform.Width;
                }

                // optional: add some device latency
                pos -= this._deviceLatencyBytes;

                pen1 = new Pen(Color.Red);
                bmp = new Bitmap(pbxWaveform.Width, pbxWaveform.Height);
                g = Graphics.FromImage(bmp);
                g.Clear(Color.Black);

                int x = (int)Math.Round(pos / bytesPerPixel);
                g.DrawLine(pen1, x, 0, x, pbxWaveform.Height - 1);

                // Black becomes transparent, so only the red line covers the waveform, which is
                // drawn as BackgroundImage beneath this Image.
                bmp.MakeTransparent(Color.Black);
            }
            catch
            {
                // Any failure leaves no overlay instead of a half-drawn one.
                bmp = null;
            }
            finally
            {
                if (pen1 != null)
                    pen1.Dispose();
                if (g != null)
                    g.Dispose();
            }
            this.pbxWaveform.Image = bmp;
        }

        /// <summary>
        /// Toggles the zoom. Turning it on opens a window of _zoomDistance seconds starting at the
        /// stream's current position. Turning it off returns to -1 for the whole wave.
        /// </summary>
        private void buttonZoom_Click(object sender, EventArgs e)
        {
            if (this.WF2 == null) return;

            if (_zoomed)
            {
                _zoomStart = _zoomEnd = -1;
                _zoomStartBytes = -1;
            }
            else
            {
                long pos = Bass.BASS_ChannelGetPosition(_stream);
                _zoomStart = this.WF2.Position2Frames(pos);
                _zoomStartBytes = this.WF2.Frame2Bytes(_zoomStart);
                _zoomEnd = _zoomStart + this.WF2.Position2Frames(_zoomDistance) - 1;
                // Same end-of-wave clamping as in DrawWavePosition, so the window keeps its width
                // near the end.
                if (_zoomEnd >= this.WF2.Wave.data.Length)
                {
                    _zoomEnd = this.WF2.Wave.data.Length - 1;
                    _zoomStart = _zoomEnd - this.WF2.Position2Frames(_zoomDistance) + 1;
                    if (_zoomStart < 0) _zoomStart = 0;
                    _zoomStartBytes = this.WF2.Frame2Bytes(_zoomStart);
                }
            }

            _zoomed = !_zoomed;
            this.DrawWave();
        }

        private void pbxWaveform_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.WF2 == null) return;

            // Maps the click's x coordinate to a byte position, taking the current zoom window
            // into account.
            this.WF2.GetBytePositionFromX(e.X, pbxWaveform.Width, this._zoomStart, this._zoomEnd);
        }

        private void cbxEncodingFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The extension arrives without a dot, for example "mp3". Path.ChangeExtension adds
            // the dot, turning "a.flac" into "a.mp3".
            SetDestinationExtension(cbxEncodingFormat.Text.ToLower());

            // This and CheckUpdateEncodeButtonMultiple both set btnEncodeNow.Enabled, so whichever
            // runs last decides the button's state.
            CheckUpdateEncodeButton();
        }

        private bool SetDestinationExtension(string ext)
        {
            bool changed = false;

            // Leaves the destination unchanged while it is empty or still shows the placeholder
            // text.
            if (txtDestination.Text.Length > 0 && Path.GetExtension(txtDestination.Text) != ext && txtDestination.Text != Properties.Resources.InitialOutputText)
            {
                txtDestination.Text = Path.ChangeExtension(txtDestination.Text, ext);
                txtDestination.SelectionStart = txtDestination.Text.Length;
                txtDestination.ScrollToCaret();

                _fileNameOutput = txtDestination.Text;
                changed = true;
            }

            return changed;
        }

        private void CheckUpdateEncodeButton()
        {
            if (this.IsUiReadyToEncode())
            {
                btnEncodeNow.Enabled = true;
            }
            else
            {
                btnEncodeNow.Enabled = false;
            }
        }

        private void CheckUpdateEncodeButtonMultiple()
        {
            if (this.IsUiReadyToEncodeMultiple())
            {
                btnEncodeNow.Enabled = true;
            }
            else
            {
                btnEncodeNow.Enabled = false;
            }
        }

        /// <summary>
        /// Multi-file readiness: a format is selected and at least one tab is queued.
        /// </summary>
        private bool IsUiReadyToEncodeMultiple()
        {
            return (
                cbxEncodingFormat.SelectedIndex >= 0 &&
                tabWaves.TabPages.Count > 0
                );
        }

        /// <summary>
        /// Single-file readiness. The placeholder input text is not an existing file, so this stays
        /// false until a real input is set.
        /// </summary>
        private bool IsUiReadyToEncode()
        {
            return (
                txtFileToEncode.Text.Length > 0 &&
                File.Exists(txtFileToEncode.Text) &&
                txtDestination.Text.Length > 0 &&
                cbxEncodingFormat.SelectedIndex >= 0
                );
        }

        /// <summary>
        /// Runs EncodeNow on every tab, then waits for all of them on a background thread. The
        /// button stays disabled until CheckDone re-enables the controls.
        /// </summary>
        private void btnEncodeNowMultiple_Click(object sender, EventArgs e)
        {
            if (tabWaves.TabPages.Count > 0)
            {
                btnEncodeNow.Enabled = false;

                foreach (TabPage page in tabWaves.TabPages)
                {
                    (page.Controls[0] as WaveTab).EncodeNow();
                }

                this.enableEncoderButton = new Thread(new ThreadStart(this.CheckDone));
                this.enableEncoderButton.IsBackground = true;
                this.enableEncoderButton.Start();
            }
        }

        /// <summary>
        /// Runs on the enableEncoderButton thread and checks every 100 ms until no tab reports
        /// _done as false.
        /// </summary>
        private void CheckDone()
        {
            // Polls each tab's _done flag until every tab has finished encoding.
            while (this.tabWaves.TabPages.Cast<TabPage>().Any(page => !(page.Controls[0] as WaveTab)._done))
            {
                Thread.Sleep(100);
            }

            // This method moves itself onto the UI thread through Invoke before enabling anything.
            this.reenableUiAfterEncodingMultiple();
        }

        /// <summary>
        /// Single-file encode: the inputs are validated first, then the UI is disabled and
        /// EncodeToXXT runs on a background thread with the lower-case format name.
        /// </summary>
        private void btnEncodeNow_Click(object sender, EventArgs e)
        {
            if (!this.IsUiReadyToEncode())
            {
                MessageBox.Show(
                    "Please check that all the required inputs are completed:\r\n\r\n * Input\r\n * Output \r\n * Encoder format\r\n * Encoder quality",
                    "Need Inputs Completed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }
            string encoderType = cbxEncodingFormat.Text.ToLower();

            // Disable the UI. Re-enable it after the encoder is done.
            this.disableUiBeforeEncoding();

            this.encodingThread = new Thread(new ParameterizedThreadStart(this.EncodeToXXT));
            this.encodingThread.IsBackground = true;
            this.encodingThread.Start(encoderType);
        }

        /// <summary>
        /// Decodes _fileNameInput and feeds it to the encoder for encoderType, reporting progress
        /// through the status label. Every call to the label or to the enable helpers is marshalled
        /// to the UI thread.
        /// </summary>
        private void EncodeToXXT(object obj)
        {
            TimeSpan start = new TimeSpan(DateTime.Now.Ticks);
            string encoderType = (string)obj;
            this.updateEncodingStatusLabelText("");
            // Releases any stream left from an earlier run before _stream is reassigned.
            Bass.BASS_StreamFree(_stream);

            if (this._fileNameInput == string.Empty)
            {
                return;
            }

            this.updateEncodingStatusLabelText("Encoding started...");

            // Create the file stream
            _stream = Bass.BASS_StreamCreateFile(this._fileNameInput, 0, 0, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_STREAM_PRESCAN | BASSFlag.BASS_SAMPLE_FLOAT);

            // A file the library can't decode gives no stream, so nothing is encoded.
            if (_stream == 0)
            {
                this.updateEncodingStatusLabelText("Encoding failed: " + Bass.BASS_ErrorGetCode());
                this.reenableUiAfterEncoding();
                return;
            }

            BASS_CHANNELINFO info = new BASS_CHANNELINFO();
            Bass.BASS_ChannelGetInfo(_stream, info);

            // Debugging information
            Console.WriteLine(info.freq.ToString() + " FREQUENCY");
            Console.WriteLine(info.origres.ToString() + " Original RESOLUTION");
            Console.WriteLine(info.Is8bit.ToString() + " 8 bit");
            Console.WriteLine(info.Is32bit.ToString() + " 32 bit");
            Console.WriteLine(info.flags.ToString() + " FLAGS");

            // Create an instance of the encoder
            object enc;

            // FetchEncoder binds the encoder to the _stream just created, so this call must follow
            // stream creation. An unrecognised format name leaves enc null.
            this.FetchEncoder(encoderType, out enc);

            IBaseEncoder encoder = enc as IBaseEncoder;

            // Setup the tagging object
            _tagInfo = new TAG_INFO(this._fileNameInput);

            // Grab the tags from the input file
            if (BassTags.BASS_TAG_GetFromFile(_stream, _tagInfo))
            {
                _tagInfo.encodedby = "Encoded by - http://contoso.example";
                _tagInfo.comment += "\r\nEncoded by - http://contoso.example";
            
                encoder.TAGs = _tagInfo;
            }
            else
            {
                _tagInfo.encodedby = "Encoded by - http://contoso.example";
                _tagInfo.comment += "\r\nEncoded by - http://contoso.example";

                encoder.TAGs = _tagInfo;
            }

            // Starts with no notification callback and not paused.
            encoder.Start(null, IntPtr.Zero, false);

            // write stream data to the encoder
            while (Bass.BASS_ChannelIsActive(this._stream) == BASSActive.BASS_ACTIVE_PLAYING)
            {
                Bass.BASS_ChannelGetData(this._stream, _encBufferF, 65536);

                long totalBytes = Bass.BASS_ChannelGetLength(_stream);
                long playedBytes = Bass.BASS_ChannelGetPosition(_stream);

                // The ratio of position to length is formatted as a percentage with two decimals.
                // For example, 2,500,000 of 10,000,000 bytes shows as 25.00 percent.
                this.updateEncodingStatusLabelText(
                    string.Format("Encoding : {0:P}", (float)playedBytes / totalBytes)
                    );
            }

            // Close and complete the encoder
            encoder.Stop();

            // Cleanup file stream
            Bass.BASS_StreamFree(_stream);

            // Elapsed time shows hours and minutes only when non-zero. For example, 75.2 s gives
            // "1:15.200 s" and 42.05 s gives "42.050 s".
            TimeSpan end = new TimeSpan(DateTime.Now.Ticks);
            TimeSpan t = end.Subtract(start);

            this.updateEncodingStatusLabelText(
                string.Format(
                    "Finished encoding in: {0}{1}{2}{3}{4}.{5:000} s",
                    t.Hours > 0 ? t.Hours.ToString() : "",
                    t.Hours > 0 ? ":" : "",
                    t.Minutes > 0 ? t.Minutes.ToString() : "",
                    t.Minutes > 0 ? ":" : "",
                    t.Seconds,
                    t.Milliseconds
                    ));
            
            this.reenableUiAfterEncoding();
        }

        /// <summary>
        /// Builds the encoder for a format name in any case. Each encoder reads the _stream data
        /// instead of an input file and writes to _fileNameOutput. FLAC uses level 8, MP3 uses 256
        /// kbps, OGG uses quality 8 and WMA follows _wmaLossless. Any other name leaves the encoder
        /// null.
        /// </summary>
        private void FetchEncoder(string encoderType, out object encoder)
        {
            encoder = null;

            switch (encoderType.ToLower())
            {
                case "flac":
                    EncoderFLAC flac = new EncoderFLAC(_stream);
                    flac.EncoderHandle = _encHandle;
                    flac.InputFile = null; // use STDIN
                    flac.OutputFile = _fileNameOutput;
                    flac.FLAC_CompressionLevel = 8;
                    encoder = flac;
                    break;
                case "mp3":
                    EncoderLAME lame = new EncoderLAME(_stream);
                    lame.EncoderHandle = _encHandle;
                    lame.InputFile = null; // use STDIN
                    lame.OutputFile = _fileNameOutput;
                    lame.LAME_Bitrate = 256;
                    lame.LAME_Quality = EncoderLAME.LAMEQuality.Quality;
                    lame.LAME_Mode = EncoderLAME.LAMEMode.Default;
                    encoder = lame;
                    break;
                case "wav":
                    EncoderWAV wav = new EncoderWAV(_stream);
                    wav.EncoderHandle = _encHandle;
                    wav.InputFile = null; // use STDIN
                    wav.OutputFile = _fileNameOutput;
                    encoder = wav;
                    break;
                case "ogg":
                    EncoderOGG ogg = new EncoderOGG(_stream);
                    ogg.EncoderHandle = _encHandle;
                    ogg.InputFile = null; // use STDIN
                    ogg.OutputFile = _fileNameOutput;
                    ogg.OGG_Quality = 8f;
                    ogg.OGG_UseQualityMode = true;
                    encoder = ogg;
                    break;
                case "wma":
                    EncoderWMA wma = new EncoderWMA(_stream);
                    wma.EncoderHandle = _encHandle;
                    wma.InputFile = null; // use STDIN
                    wma.OutputFile = _fileNameOutput;
                    if (_wmaLossless)
                    {
                        wma.WMA_UseVBR = true;
                        wma.WMA_VBRQuality = 100;
                    }
                    else
                    {
                        wma.WMA_Bitrate = 256;
                    }                    
                    encoder = wma;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each of these delegates lets its method call itself again through Control.Invoke when it
        /// is running off the UI thread.
        /// </summary>
        private delegate void reenableUiAfterEncodingMultipleDelegate();

        /// <summary>
        /// Off the UI thread every control reports InvokeRequired, so the method runs again through
        /// Invoke, where the enabling branch executes. Controls are enabled only if every tab's
        /// _done is true at that moment.
        /// </summary>
        private void reenableUiAfterEncodingMultiple()
        {
            foreach (Control c in this.Controls)
            {
                if (c.InvokeRequired)
                {
                    reenableUiAfterEncodingMultipleDelegate del = reenableUiAfterEncodingMultiple;
                    c.Invoke(del);
                }
                else
                {
                    bool done = true;
                    foreach (TabPage page in this.tabWaves.TabPages)
                    {
                        if (!(page.Controls[0] as WaveTab)._done)
                            done = false;
                    }
                    if (done)
                        c.Enabled = true;
                }
            }
        }

        private delegate void reenableUiAfterEncodingDelegate();

        /// <summary>
        /// Re-enables every top-level control on the form, including the format box and the tab
        /// control.
        /// </summary>
        private void reenableUiAfterEncoding()
        {
            foreach (Control c in this.Controls)
            {
                if (c.InvokeRequired)
                {
                    reenableUiAfterEncodingDelegate del = reenableUiAfterEncoding;
                    c.Invoke(del);
                }
                else
                {
                    c.Enabled = true;
                }
            }
        }

        private delegate void disableUiBeforeEncodingDelegate();

        /// <summary>
        /// Disables every top-level control, so neither the format nor the tabs can change while a
        /// file is encoding.
        /// </summary>
        private void disableUiBeforeEncoding()
        {
            foreach (Control c in this.Controls)
            {
                if (c.InvokeRequired)
                {
                    disableUiBeforeEncodingDelegate del = disableUiBeforeEncoding;
                    c.Invoke(del);
                }
                else
                {
                    c.Enabled = false;
                }
            }
        }

        private delegate void updateEncodingStatusLabelTextDelegate(string newText);

        /// <summary>
        /// Invoke is synchronous, so the worker waits until the label shows the new text before
        /// decoding continues.
        /// </summary>
        private void updateEncodingStatusLabelText(string newText)
        {
            if (this.lblEncodingStatus.InvokeRequired)
            {
                updateEncodingStatusLabelTextDelegate del = updateEncodingStatusLabelText;
                this.lblEncodingStatus.Invoke(del, new object[] { newText });
            }
            else
            {
                this.lblEncodingStatus.Text = newText;
            }
        }

        /// <summary>
        /// Re-checks single-file readiness, then copies the text into _fileNameOutput, including
        /// the placeholder text set in the constructor.
        /// </summary>
        private void txtDestination_TextChanged(object sender, EventArgs e)
        {
            CheckUpdateEncodeButton();

            _fileNameOutput = txtDestination.Text;
        }
        #endregion EVENTS
    }
}
