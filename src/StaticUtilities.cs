using Un4seen.Bass;

namespace AudioTranscoder
{
    public static class StaticUtilities
    {
        /// <summary>
        /// True for an existing file that the audio library can open as a decode stream; false for a
        /// missing file, a folder or a file that isn't audio.
        /// </summary>
        public static bool IsFileValidForEncoder(string file)
        {
            int stream = Bass.BASS_StreamCreateFile(file, 0, 0, BASSFlag.BASS_STREAM_DECODE);
            if (stream == 0)
            {
                return false;
            }

            Bass.BASS_StreamFree(stream);
            return true;
        }
    }
}
