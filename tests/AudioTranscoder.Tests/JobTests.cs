/*
 * Drives the real AudioTranscoder form through a subclass that raises its DragDrop event, on tone
 * files that ffmpeg writes into a fresh temp folder, and checks the written files with ffprobe.
 * Each test sets _args and shows the form through Start, then finds controls by name, reading each
 * dropped file's controls from the WaveTab on its page of tabWaves. The form's background work
 * reports through Invoke, so the tests wait with WaitFor, which pumps messages until a condition
 * holds or 60 seconds pass. xUnit builds a new instance for each test, so each has its own folder
 * and form, and Dispose removes both.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AudioTranscoder.Tests
{
    /// <summary>
    /// The jobs, run through the real form as Program starts it, on audio that ffmpeg makes here.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps each test's files apart; Dispose deletes the folder with
        /// everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "transcoder-" + Guid.NewGuid().ToString("N"));
        private readonly DropForm form = new DropForm();
        /// <summary>
        /// Expected output names are built from the form's own OutputPrefix resource rather than a
        /// copy of its text.
        /// </summary>
        private readonly string prefix = new ResourceManager("AudioTranscoder.Properties.Resources", typeof(AudioTranscoder).Assembly).GetString("OutputPrefix");

        public JobTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            this.form.Dispose();
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void StartChoosesFlacWithEncodeNowDisabled()
        {
            // With no arguments and nothing dropped, FLAC is the format and there is nothing to
            // encode.
            this.Start();

            Assert.Equal("FLAC", this.Find("cbxEncodingFormat").Text);
            Assert.False(this.Find("btnEncodeNow").Enabled);
            Assert.Empty(this.Tabs());
        }

        [Fact]
        public void DropGivesAudioFilesATabWithOutputAndWaveformAndSkipsTheRest()
        {
            string song = this.Tone("song.wav");
            string text = Path.Combine(this.folder, "notes.txt");
            File.WriteAllText(text, "not audio");
            this.Start();

            // Only the first path is audio: the text file fails to decode, and the missing path
            // and the folder both fail File.Exists, so each of these three is skipped.
            this.form.Drop(song, text, Path.Combine(this.folder, "missing.wav"), this.folder);

            WaveTab tab = Assert.Single(this.Tabs());
            Assert.NotEmpty(this.prefix);
            Assert.Equal("song.wav", tab.Parent.Text);
            Assert.Equal(song, tab.Controls["txtFileToEncode"].Text);
            Assert.Equal(Path.Combine(this.folder, this.prefix + "song.flac"), tab.Controls["txtDestination"].Text);
            Assert.Equal("Opened song.wav", tab.Controls["lblEncodingStatus"].Text);
            Assert.True(this.Find("btnEncodeNow").Enabled);

            PictureBox waveform = (PictureBox)tab.Controls["pbxWaveform"];
            // The waveform renders in the background, so the image appears only after some pumped
            // messages.
            WaitFor(() => waveform.BackgroundImage != null, "the waveform");
            Bitmap image = (Bitmap)waveform.BackgroundImage;
            // The tone peaks at 0.8, so at a height of 100 the left line rises from 50 to 10,
            // covering row 25, and the right line falls to 50 + 0.8 × 49 ≈ 89, covering row 75.
            Assert.Equal(Color.Gainsboro.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 4).ToArgb());
            Assert.Equal(Color.LightGray.ToArgb(), image.GetPixel(image.Width / 2, image.Height * 3 / 4).ToArgb());
        }

        [Fact]
        public void EncodeNowWritesEachTabInTheFormatChosenAtItsDropWithTheTags()
        {
            // Parallel arrays: entry i is the format chosen before drop i, the codec ffprobe
            // should then report, and the source's extension, shifted so that no file is encoded
            // to its own format.
            string[] formats = { "FLAC", "MP3", "WMA", "WAV", "OGG" };
            string[] codecs = { "flac", "mp3", "wmav2", "pcm_s16le", "vorbis" };
            string[] sources = { "ogg", "flac", "mp3", "wma", "wav" };
            this.Start();
            for (int i = 0; i < formats.Length; i++)
            {
                ((ComboBox)this.Find("cbxEncodingFormat")).SelectedItem = formats[i];
                // Each tab keeps the format selected at its drop, even though the selection
                // changes again before Encode Now.
                this.form.Drop(this.Tone("tone." + sources[i]));
            }

            ((Button)this.Find("btnEncodeNow")).PerformClick();

            WaveTab[] tabs = this.Tabs();
            Assert.Equal(formats.Length, tabs.Length);
            // Every status must show the finish before the button's return is checked and the
            // files are probed.
            WaitFor(() => tabs.All(tab => tab.Controls["lblEncodingStatus"].Text.StartsWith("Finished encoding in")), "every tab to finish");
            WaitFor(() => this.Find("btnEncodeNow").Enabled, "Encode Now to come back");
            for (int i = 0; i < formats.Length; i++)
            {
                Assert.True(tabs[i].Controls.Cast<Control>().All(control => control.Enabled));
                string output = tabs[i].Controls["txtDestination"].Text;
                Assert.Equal(Path.Combine(this.folder, this.prefix + "tone." + formats[i].ToLower()), output);
                string probe = Probe(output);
                Assert.Contains("codec_name=\"" + codecs[i] + "\"", probe);
                Assert.Contains("tags.title=\"Tone\"", probe);
                // ffprobe's flat output escapes CR and LF, so the source's comment is followed by
                // the literal \r\n and the form's added line.
                Assert.Contains("tags.comment=\"Source\\r\\nEncoded by - ", probe);
            }
        }

        [Fact]
        public void CommandLineFileAndFormatAreReadyForEncodeNow()
        {
            string song = this.Tone("song.wav");
            this.Start(song, "mp3");

            Assert.Equal("MP3", this.Find("cbxEncodingFormat").Text);
            WaveTab tab = Assert.Single(this.Tabs());
            string output = tab.Controls["txtDestination"].Text;
            Assert.Equal(Path.Combine(this.folder, this.prefix + "song.mp3"), output);

            ((Button)this.Find("btnEncodeNow")).PerformClick();

            WaitFor(() => this.Find("btnEncodeNow").Enabled, "the encoding");
            Assert.Contains("codec_name=\"mp3\"", Probe(output));

            // Encode Now again, once the first run's last UI calls are through: the window waits
            // for this run too.
            Stopwatch pause = Stopwatch.StartNew();
            // Waiting through WaitFor instead of sleeping keeps the form's messages flowing during
            // the pause.
            WaitFor(() => pause.ElapsedMilliseconds > 500, "a pause");
            ((Button)this.Find("btnEncodeNow")).PerformClick();
            WaitFor(() => this.Find("btnEncodeNow").Enabled, "the second encoding");
            Assert.True(tab.Controls.Cast<Control>().All(control => control.Enabled));
            Assert.StartsWith("Finished encoding in", tab.Controls["lblEncodingStatus"].Text);
        }

        [Fact]
        public void CommandLineFileInTheCurrentFolderThatIsNotAudioEndsInAFailure()
        {
            File.WriteAllText(Path.Combine(this.folder, "notes.txt"), "not audio");
            string current = Environment.CurrentDirectory;
            // The relative argument resolves against the current folder; since that setting is
            // process-wide, finally puts it back.
            Environment.CurrentDirectory = this.folder;
            try
            {
                this.Start("notes.txt");
                WaveTab tab = Assert.Single(this.Tabs());
                // A relative input gives a relative destination with no folder in front.
                Assert.Equal(this.prefix + "notes.flac", tab.Controls["txtDestination"].Text);

                ((Button)this.Find("btnEncodeNow")).PerformClick();

                WaitFor(() => this.Find("btnEncodeNow").Enabled, "the encoding");
                Assert.StartsWith("Encoding failed", tab.Controls["lblEncodingStatus"].Text);
                // A failed encoding leaves no output file behind.
                Assert.False(File.Exists(Path.Combine(this.folder, this.prefix + "notes.flac")));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        private void Start(params string[] args)
        {
            // Arguments are set before Show, as Main sets them before Application.Run.
            this.form._args = args;
            this.form.Show();
        }

        private Control Find(string name)
        {
            return this.form.Controls[name];
        }

        private WaveTab[] Tabs()
        {
            // Each page's first control is taken as its WaveTab.
            return ((TabControl)this.Find("tabWaves")).TabPages.Cast<TabPage>().Select(page => (WaveTab)page.Controls[0]).ToArray();
        }

        /// <summary>
        /// Pumps the form's messages, which the worker threads' Invoke calls wait on.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Past 60 seconds the assertion fails the test with what it was waiting for.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Two seconds of a loud stereo tone, tagged, in the format of the name's extension.
        /// </summary>
        private string Tone(string name)
        {
            string file = Path.Combine(this.folder, name);
            // A 440 Hz sine at 0.8 amplitude, 2 seconds at 44100 Hz, made stereo; ffmpeg picks the
            // container from the file's extension.
            Run("ffmpeg", "-v error -y -f lavfi -i aevalsrc=0.8*sin(880*PI*t):s=44100:d=2 -ac 2 -metadata title=Tone -metadata comment=Source " + file);
            return file;
        }

        private static string Probe(string file)
        {
            return Run("ffprobe", "-v error -show_entries stream=codec_name:stream_tags:format_tags -of flat " + file);
        }

        private static string Run(string tool, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(tool, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A tool that fails fails the test here instead of returning partial output.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        /// <summary>
        /// Drops files through the form's own DragDrop event, as the window does.
        /// </summary>
        private class DropForm : AudioTranscoder
        {
            public void Drop(params string[] files)
            {
                // OnDragDrop is protected, so this subclass raises it with a FileDrop data object
                // holding the paths.
                this.OnDragDrop(new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
            }
        }
    }
}
