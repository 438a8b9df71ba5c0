// Stand-in for the BASS.NET audio library (namespace Un4seen.Bass.Misc): a waveform of a file decoded
// through the stand-in's own decode streams, as the peak level of each channel per frame.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Un4seen.Bass.Misc
{
    public delegate void WAVEFORMPROC(int framesDone, int framesTotal, TimeSpan elapsedTime, bool finished);

    public class WaveForm
    {
        private readonly string file;
        private readonly WAVEFORMPROC proc;
        private readonly Control win;

        public WaveForm(string file, WAVEFORMPROC proc, Control win)
        {
            this.file = file;
            this.proc = proc;
            this.win = win;
            this.FrameResolution = 0.02;
            this.CallbackFrequency = 250;
            this.ColorBackground = Color.Black;
            this.ColorLeft = Color.Green;
            this.ColorRight = Color.Green;
        }

        public enum WAVEFORMDRAWTYPE
        {
            Stereo
        }

        [Flags]
        public enum MARKERDRAWTYPE
        {
            Line = 1,
            Name = 2
        }

        /// <summary>
        /// Seconds a frame.
        /// </summary>
        public double FrameResolution { get; set; }

        /// <summary>
        /// Frames between two callbacks while rendering.
        /// </summary>
        public int CallbackFrequency { get; set; }

        public bool DrawGradient { get; set; }

        public bool DrawCenterLine { get; set; }

        public Color ColorBackground { get; set; }

        public Color ColorLeft { get; set; }

        public Color ColorLeftEnvelope { get; set; }

        public Color ColorRight { get; set; }

        public Color ColorRightEnvelope { get; set; }

        public Color ColorMarker { get; set; }

        public WAVEFORMDRAWTYPE DrawWaveForm { get; set; }

        public MARKERDRAWTYPE DrawMarker { get; set; }

        public double MarkerLength { get; set; }

        /// <summary>
        /// Null until rendering starts.
        /// </summary>
        public WaveBuffer Wave { get; private set; }

        public bool RenderStart(bool background, BASSFlag flags)
        {
            if (!background)
                return this.Render(flags);

            Thread thread = new Thread(() => this.Render(flags));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>
        /// The left peaks drawn upwards in the upper half, the right downwards in the lower half, for
        /// frames frameStart to frameEnd (-1: from the first, to the last).
        /// </summary>
        public Bitmap CreateBitmap(int width, int height, int frameStart, int frameEnd, bool highQuality)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen left = new Pen(this.ColorLeft))
            using (Pen right = new Pen(this.ColorRight))
            {
                graphics.Clear(this.ColorBackground);
                int middle = height / 2;
                bool rendered = this.Clamp(ref frameStart, ref frameEnd);
                for (int x = 0; rendered && x < width; x++)
                {
                    int first = this.FrameAt(x, width, frameStart, frameEnd);
                    int last = Math.Max(first, this.FrameAt(x + 1, width, frameStart, frameEnd) - 1);
                    float leftPeak = 0, rightPeak = 0;
                    for (int frame = first; frame <= last && frame <= frameEnd; frame++)
                    {
                        leftPeak = Math.Max(leftPeak, this.Wave.data[frame].left);
                        rightPeak = Math.Max(rightPeak, this.Wave.data[frame].right);
                    }

                    graphics.DrawLine(left, x, middle, x, middle - leftPeak * middle);
                    graphics.DrawLine(right, x, middle, x, middle + rightPeak * (height - middle - 1));
                }
            }

            return bitmap;
        }

        /// <summary>
        /// The byte positions of the first frame whose level rises above dBStart and of the last above dBEnd.
        /// </summary>
        public bool GetCuePoints(ref long startpos, ref long endpos, double dBStart, double dBEnd, int frameStart, int frameEnd)
        {
            int first = -1, last = -1;
            bool rendered = this.Clamp(ref frameStart, ref frameEnd);
            for (int frame = frameStart; rendered && frame <= frameEnd; frame++)
            {
                double level = 20 * Math.Log10(Math.Max(this.Wave.data[frame].left, this.Wave.data[frame].right));
                if (first < 0 && level > dBStart)
                    first = frame;
                if (level > dBEnd)
                    last = frame;
            }

            if (first < 0 || last < 0)
                return false;

            startpos = this.Frame2Bytes(first);
            endpos = this.Frame2Bytes(last);
            return true;
        }

        public long Frame2Bytes(int frame)
        {
            return (long)frame * this.Wave.bpf;
        }

        public int Position2Frames(long bytes)
        {
            return (int)(bytes / this.Wave.bpf);
        }

        public int Position2Frames(double seconds)
        {
            return (int)(seconds / this.FrameResolution);
        }

        /// <summary>
        /// The byte position of the frame drawn at x in a bitmap of that width; -1 before rendering.
        /// </summary>
        public long GetBytePositionFromX(int x, int width, int frameStart, int frameEnd)
        {
            return this.Clamp(ref frameStart, ref frameEnd) ? this.Frame2Bytes(this.FrameAt(x, width, frameStart, frameEnd)) : -1;
        }

        private int FrameAt(int x, int width, int frameStart, int frameEnd)
        {
            return frameStart + (int)((long)x * (frameEnd - frameStart + 1) / width);
        }

        /// <summary>
        /// Turns -1 into the first and last frame; false while there are no frames to draw.
        /// </summary>
        private bool Clamp(ref int frameStart, ref int frameEnd)
        {
            WaveBuffer wave = this.Wave;
            if (wave == null || wave.data.Length == 0)
                return false;

            if (frameStart < 0)
                frameStart = 0;
            if (frameEnd < 0 || frameEnd >= wave.data.Length)
                frameEnd = wave.data.Length - 1;
            return frameStart <= frameEnd;
        }

        private bool Render(BASSFlag flags)
        {
            DateTime started = DateTime.Now;
            int stream = Bass.BASS_StreamCreateFile(this.file, 0, 0, flags | BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
            BASS_CHANNELINFO info = new BASS_CHANNELINFO();
            if (!Bass.BASS_ChannelGetInfo(stream, info))
                return false;

            int samplesPerFrame = Math.Max(1, (int)(info.freq * this.FrameResolution)) * info.chans;
            long samples = Bass.BASS_ChannelGetLength(stream) / 4;
            WaveBuffer wave = new WaveBuffer();
            wave.bpf = samplesPerFrame * 4;
            wave.data = new WaveBuffer.Level[(samples + samplesPerFrame - 1) / samplesPerFrame];
            this.Wave = wave;

            float[] buffer = new float[samplesPerFrame];
            for (int frame = 0; frame < wave.data.Length; frame++)
            {
                int count = Bass.BASS_ChannelGetData(stream, buffer, wave.bpf) / 4;
                for (int i = 0; i < count; i++)
                {
                    // Mono: one channel stands for both.
                    int channel = i % info.chans;
                    float peak = Math.Abs(buffer[i]);
                    if (channel == 0)
                        wave.data[frame].left = Math.Max(wave.data[frame].left, peak);
                    if (channel == 1 || info.chans == 1)
                        wave.data[frame].right = Math.Max(wave.data[frame].right, peak);
                }

                if ((frame + 1) % this.CallbackFrequency == 0)
                    this.Notify(frame + 1, wave.data.Length, started, false);
            }

            Bass.BASS_StreamFree(stream);
            this.Notify(wave.data.Length, wave.data.Length, started, true);
            return true;
        }

        /// <summary>
        /// Calls proc on win's thread where win has a handle, else on this one.
        /// </summary>
        private void Notify(int framesDone, int framesTotal, DateTime started, bool finished)
        {
            TimeSpan elapsed = DateTime.Now - started;
            if (this.win == null || !this.win.IsHandleCreated)
            {
                this.proc(framesDone, framesTotal, elapsed, finished);
                return;
            }

            try
            {
                this.win.Invoke(this.proc, framesDone, framesTotal, elapsed, finished);
            }
            catch (InvalidOperationException)
            {
                // The window was closed while the file was being rendered: nobody is left to tell.
            }
        }

        public class WaveBuffer
        {
            /// <summary>
            /// Bytes of decoded float samples (all channels) a frame.
            /// </summary>
            public int bpf;

            public Level[] data;

            /// <summary>
            /// The peak of each channel in a frame, 0 to 1.
            /// </summary>
            public struct Level
            {
                public float left;
                public float right;
            }
        }
    }
}
