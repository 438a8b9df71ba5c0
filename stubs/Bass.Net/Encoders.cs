// Stand-in for the BASS.NET audio library (namespace Un4seen.Bass.Misc): each encoder is an ffmpeg
// process that reads the channel's float samples from its standard input and writes OutputFile.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Un4seen.Bass.AddOn.Enc;
using Un4seen.Bass.AddOn.Tags;

namespace Un4seen.Bass.Misc
{
    public interface IBaseEncoder
    {
        TAG_INFO TAGs { get; set; }

        bool Start(ENCODENOTIFYPROC proc, IntPtr user, bool paused);

        bool Stop();
    }

    public abstract class BaseEncoder : IBaseEncoder
    {
        private static int lastHandle;
        private readonly int channel;
        private Process ffmpeg;

        protected BaseEncoder(int channel)
        {
            this.channel = channel;
        }

        public int EncoderHandle { get; set; }

        /// <summary>
        /// Null: the channel's data is encoded.
        /// </summary>
        public string InputFile { get; set; }

        public string OutputFile { get; set; }

        public TAG_INFO TAGs { get; set; }

        /// <summary>
        /// The ffmpeg options that choose the codec, its settings and the container.
        /// </summary>
        protected abstract string Options { get; }

        /// <summary>
        /// Starts ffmpeg and attaches the encoder to the channel: what BASS_ChannelGetData reads from
        /// the channel is encoded from then on.
        /// </summary>
        public bool Start(ENCODENOTIFYPROC proc, IntPtr user, bool paused)
        {
            DecodeStream stream = Bass.Get(this.channel);
            if (stream == null)
                return false;

            StringBuilder arguments = new StringBuilder(string.Format(
                CultureInfo.InvariantCulture,
                "-nostdin -v error -y -f f32le -ar {0} -ac {1} -i pipe:0 {2}",
                stream.Info.freq,
                stream.Info.chans,
                this.Options));
            if (this.TAGs != null)
            {
                AddTag(arguments, "title", this.TAGs.title);
                AddTag(arguments, "artist", this.TAGs.artist);
                AddTag(arguments, "album", this.TAGs.album);
                AddTag(arguments, "comment", this.TAGs.comment);
                AddTag(arguments, "encoded_by", this.TAGs.encodedby);
            }

            arguments.Append(' ').Append(Bass.Quote(this.OutputFile));
            this.ffmpeg = Bass.Start("ffmpeg", arguments.ToString(), true);
            this.EncoderHandle = Interlocked.Increment(ref lastHandle);
            stream.Encoders.Add(this);
            return true;
        }

        /// <summary>
        /// Ends ffmpeg's input and waits for it to write the file. True when it succeeded.
        /// </summary>
        public bool Stop()
        {
            if (this.ffmpeg == null)
                return false;

            DecodeStream stream = Bass.Get(this.channel);
            if (stream != null)
                stream.Encoders.Remove(this);

            try
            {
                this.ffmpeg.StandardInput.Close();
            }
            catch (IOException)
            {
                // ffmpeg has already ended; its exit code tells why.
            }

            this.ffmpeg.WaitForExit();
            bool succeeded = this.ffmpeg.ExitCode == 0;
            this.ffmpeg.Dispose();
            this.ffmpeg = null;
            return succeeded;
        }

        internal void Write(float[] samples, int count)
        {
            byte[] bytes = new byte[count * 4];
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            try
            {
                this.ffmpeg.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
            }
            catch (IOException)
            {
                // ffmpeg has ended early (it could not write the file): Stop reports the failure.
            }
        }

        private static void AddTag(StringBuilder arguments, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
                arguments.Append(" -metadata ").Append(Bass.Quote(key + "=" + value));
        }
    }

    public class EncoderFLAC : BaseEncoder
    {
        public EncoderFLAC(int channel) : base(channel)
        {
            this.FLAC_CompressionLevel = 5;
        }

        public int FLAC_CompressionLevel { get; set; }

        protected override string Options
        {
            get { return "-c:a flac -compression_level " + this.FLAC_CompressionLevel + " -f flac"; }
        }
    }

    public class EncoderLAME : BaseEncoder
    {
        /// <summary>
        /// LAME's algorithm quality: 0 is the best and slowest.
        /// </summary>
        public enum LAMEQuality
        {
            Extreme_noquotes = 0,
            Quality = 2
        }

        /// <summary>
        /// Default leaves the channel mode to LAME.
        /// </summary>
        public enum LAMEMode
        {
            Default
        }

        public EncoderLAME(int channel) : base(channel)
        {
            this.LAME_Bitrate = 128;
            this.LAME_Quality = LAMEQuality.Quality;
        }

        /// <summary>
        /// In kbps.
        /// </summary>
        public int LAME_Bitrate { get; set; }

        public LAMEQuality LAME_Quality { get; set; }

        public LAMEMode LAME_Mode { get; set; }

        protected override string Options
        {
            get { return "-c:a libmp3lame -b:a " + this.LAME_Bitrate + "k -compression_level " + (int)this.LAME_Quality + " -f mp3"; }
        }
    }

    public class EncoderOGG : BaseEncoder
    {
        public EncoderOGG(int channel) : base(channel)
        {
        }

        public float OGG_Quality { get; set; }

        public bool OGG_UseQualityMode { get; set; }

        protected override string Options
        {
            get
            {
                string quality = this.OGG_UseQualityMode ? " -q:a " + this.OGG_Quality.ToString(CultureInfo.InvariantCulture) : "";
                return "-c:a libvorbis" + quality + " -f ogg";
            }
        }
    }

    public class EncoderWMA : BaseEncoder
    {
        public EncoderWMA(int channel) : base(channel)
        {
            this.WMA_Bitrate = 128;
        }

        /// <summary>
        /// In kbps.
        /// </summary>
        public int WMA_Bitrate { get; set; }

        /// <summary>
        /// ffmpeg's wmav2 has no VBR: with or without it, the file is encoded at WMA_Bitrate.
        /// </summary>
        public bool WMA_UseVBR { get; set; }

        public int WMA_VBRQuality { get; set; }

        protected override string Options
        {
            get { return "-c:a wmav2 -b:a " + this.WMA_Bitrate + "k -f asf"; }
        }
    }

    public class EncoderWAV : BaseEncoder
    {
        public EncoderWAV(int channel) : base(channel)
        {
        }

        protected override string Options
        {
            get { return "-c:a pcm_s16le -f wav"; }
        }
    }
}
