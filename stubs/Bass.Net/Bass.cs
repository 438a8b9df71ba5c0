// Stand-in for the BASS.NET audio library (namespace Un4seen.Bass), written for this program: a decode
// stream is a file decoded by ffmpeg to interleaved 32-bit float samples, with its format and tags read
// by ffprobe. There are no output or recording devices and no plug-ins.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Un4seen.Bass.Misc;

namespace Un4seen.Bass
{
    public static class BassNet
    {
        /// <summary>
        /// Licence registration: the stand-in accepts no key and registers nothing.
        /// </summary>
        public static void Registration(string email, string registrationKey)
        {
        }
    }

    public enum BASSInit
    {
        BASS_DEVICE_DEFAULT = 0
    }

    [Flags]
    public enum BASSFlag
    {
        BASS_DEFAULT = 0,
        BASS_SAMPLE_8BITS = 1,
        BASS_SAMPLE_FLOAT = 2,
        BASS_STREAM_PRESCAN = 4,
        BASS_STREAM_DECODE = 8
    }

    public enum BASSActive
    {
        BASS_ACTIVE_STOPPED = 0,
        BASS_ACTIVE_PLAYING = 1
    }

    public enum BASSError
    {
        BASS_OK = 0,
        BASS_ERROR_FILEOPEN,
        BASS_ERROR_FILEFORM,
        BASS_ERROR_HANDLE,
        BASS_ERROR_DEVICE,
        BASS_ERROR_ENDED
    }

    public class BASS_INFO
    {
    }

    public class BASS_CHANNELINFO
    {
        public int freq;
        public int chans;
        public int origres;
        public BASSFlag flags;

        public bool Is8bit
        {
            get { return (this.flags & BASSFlag.BASS_SAMPLE_8BITS) != 0; }
        }

        public bool Is32bit
        {
            get { return (this.flags & BASSFlag.BASS_SAMPLE_FLOAT) != 0; }
        }
    }

    /// <summary>
    /// A decode stream: the whole file as interleaved float samples, read from Position on.
    /// </summary>
    internal class DecodeStream
    {
        internal BASS_CHANNELINFO Info = new BASS_CHANNELINFO();
        internal Dictionary<string, string> Tags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal float[] Samples;
        internal long Position;
        internal List<BaseEncoder> Encoders = new List<BaseEncoder>();
    }

    public static class Bass
    {
        private static readonly Dictionary<int, DecodeStream> streams = new Dictionary<int, DecodeStream>();
        private static int lastHandle;

        [ThreadStatic]
        private static BASSError error;

        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            return Succeed();
        }

        public static bool BASS_RecordInit(int device)
        {
            return Succeed();
        }

        public static bool BASS_GetInfo(BASS_INFO info)
        {
            return Succeed();
        }

        /// <summary>
        /// Plug-ins are Windows DLLs, which can't be loaded here.
        /// </summary>
        public static int BASS_PluginLoad(string file)
        {
            error = BASSError.BASS_ERROR_FILEFORM;
            return 0;
        }

        public static Dictionary<int, string> BASS_PluginLoadDirectory(string dir)
        {
            error = BASSError.BASS_ERROR_FILEFORM;
            return null;
        }

        public static BASSError BASS_ErrorGetCode()
        {
            return error;
        }

        /// <summary>
        /// Decodes the whole file (offset and length 0) with ffmpeg. 0 when ffmpeg can't read it.
        /// </summary>
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags)
        {
            if (!File.Exists(file))
            {
                error = BASSError.BASS_ERROR_FILEOPEN;
                return 0;
            }

            DecodeStream stream = new DecodeStream();
            stream.Info.flags = flags;
            byte[] probe = Run("ffprobe", "-v quiet -select_streams a:0 -show_entries stream=sample_rate,channels,bits_per_sample,bits_per_raw_sample:stream_tags:format_tags -of flat " + Quote(file));

            // Lines such as streams.stream.0.sample_rate="44100" or format.tags.title="A \"b\"".
            foreach (string line in Encoding.UTF8.GetString(probe ?? new byte[0]).Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals < 0)
                    continue;

                string key = line.Substring(0, equals);
                string name = key.Substring(key.LastIndexOf('.') + 1);
                string value = Unescape(line.Substring(equals + 1));
                int number;
                int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);

                if (key.Contains(".tags."))
                    stream.Tags[name] = value;
                else if (name == "sample_rate")
                    stream.Info.freq = number;
                else if (name == "channels")
                    stream.Info.chans = number;
                else if (name.StartsWith("bits_per_") && number > 0)
                    stream.Info.origres = number;
            }

            byte[] data = stream.Info.freq > 0 && stream.Info.chans > 0
                ? Run("ffmpeg", "-nostdin -v error -i " + Quote(file) + " -map 0:a:0 -f f32le -c:a pcm_f32le pipe:1")
                : null;
            if (data == null)
            {
                error = BASSError.BASS_ERROR_FILEFORM;
                return 0;
            }

            stream.Samples = new float[data.Length / 4];
            Buffer.BlockCopy(data, 0, stream.Samples, 0, stream.Samples.Length * 4);

            int handle;
            lock (streams)
            {
                handle = ++lastHandle;
                streams[handle] = stream;
            }

            error = BASSError.BASS_OK;
            return handle;
        }

        public static bool BASS_ChannelGetInfo(int handle, BASS_CHANNELINFO info)
        {
            DecodeStream stream = Get(handle);
            if (stream == null)
                return false;

            info.freq = stream.Info.freq;
            info.chans = stream.Info.chans;
            info.origres = stream.Info.origres;
            info.flags = stream.Info.flags;
            return true;
        }

        public static BASSActive BASS_ChannelIsActive(int handle)
        {
            DecodeStream stream = Get(handle);
            return stream != null && stream.Position < stream.Samples.Length ? BASSActive.BASS_ACTIVE_PLAYING : BASSActive.BASS_ACTIVE_STOPPED;
        }

        /// <summary>
        /// Copies up to length bytes of samples into buffer and hands them to the channel's encoders.
        /// Returns the bytes copied, or -1 at the end or for a bad handle.
        /// </summary>
        public static int BASS_ChannelGetData(int handle, float[] buffer, int length)
        {
            DecodeStream stream = Get(handle);
            if (stream == null)
                return -1;

            int count = (int)Math.Min(Math.Min(length / 4, buffer.Length), stream.Samples.Length - stream.Position);
            if (count <= 0)
            {
                error = BASSError.BASS_ERROR_ENDED;
                return -1;
            }

            Array.Copy(stream.Samples, stream.Position, buffer, 0, count);
            stream.Position += count;
            foreach (BaseEncoder encoder in stream.Encoders.ToArray())
            {
                encoder.Write(buffer, count);
            }

            return count * 4;
        }

        public static long BASS_ChannelGetLength(int handle)
        {
            DecodeStream stream = Get(handle);
            return stream == null ? -1 : stream.Samples.LongLength * 4;
        }

        public static long BASS_ChannelGetPosition(int handle)
        {
            DecodeStream stream = Get(handle);
            return stream == null ? -1 : stream.Position * 4;
        }

        public static bool BASS_StreamFree(int handle)
        {
            lock (streams)
            {
                if (!streams.Remove(handle))
                {
                    error = BASSError.BASS_ERROR_HANDLE;
                    return false;
                }
            }

            return Succeed();
        }

        internal static DecodeStream Get(int handle)
        {
            DecodeStream stream;
            lock (streams)
            {
                streams.TryGetValue(handle, out stream);
            }

            error = stream == null ? BASSError.BASS_ERROR_HANDLE : BASSError.BASS_OK;
            return stream;
        }

        private static bool Succeed()
        {
            error = BASSError.BASS_OK;
            return true;
        }

        /// <summary>
        /// Starts ffmpeg or ffprobe; with input, its standard input is a pipe, else its standard output.
        /// Standard error stays the program's own, so it can never fill up.
        /// </summary>
        internal static Process Start(string tool, string arguments, bool input)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(tool, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = input;
            startInfo.RedirectStandardOutput = !input;
            return Process.Start(startInfo);
        }

        /// <summary>
        /// What the tool writes to standard output, or null when it fails.
        /// </summary>
        private static byte[] Run(string tool, string arguments)
        {
            using (Process process = Start(tool, arguments, false))
            using (MemoryStream output = new MemoryStream())
            {
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                return process.ExitCode == 0 ? output.ToArray() : null;
            }
        }

        /// <summary>
        /// One argument as Mono splits a command line: double quotes, with \ " $ ` escaped.
        /// </summary>
        internal static string Quote(string argument)
        {
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in argument)
            {
                if (c == '\\' || c == '"' || c == '$' || c == '`')
                    quoted.Append('\\');
                quoted.Append(c);
            }

            return quoted.Append('"').ToString();
        }

        /// <summary>
        /// A value of ffprobe's flat output: quotes taken off, \r \n \t and \x read back.
        /// </summary>
        private static string Unescape(string value)
        {
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                value = value.Substring(1, value.Length - 2);

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    c = value[++i];
                    c = c == 'r' ? '\r' : c == 'n' ? '\n' : c == 't' ? '\t' : c;
                }

                text.Append(c);
            }

            return text.ToString();
        }
    }
}
