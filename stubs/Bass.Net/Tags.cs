// Stand-in for the BASS.NET audio library (namespace Un4seen.Bass.AddOn.Tags): the tags are those that
// ffprobe read when the stream was created.
using System.IO;

namespace Un4seen.Bass.AddOn.Tags
{
    public class TAG_INFO
    {
        public string filename;
        public string title;
        public string artist;
        public string album;
        public string comment;
        public string encodedby;

        /// <summary>
        /// Until tags are read, the title is the file's name without its extension.
        /// </summary>
        public TAG_INFO(string file)
        {
            this.filename = file;
            this.title = Path.GetFileNameWithoutExtension(file);
        }
    }

    public static class BassTags
    {
        /// <summary>
        /// Fills tags from the stream's file (its format tags, or stream tags where Ogg keeps them).
        /// True when any was found.
        /// </summary>
        public static bool BASS_TAG_GetFromFile(int stream, TAG_INFO tags)
        {
            DecodeStream decodeStream = Bass.Get(stream);
            if (decodeStream == null)
                return false;

            bool found = Take(decodeStream, "title", ref tags.title);
            found |= Take(decodeStream, "artist", ref tags.artist);
            found |= Take(decodeStream, "album", ref tags.album);
            found |= Take(decodeStream, "comment", ref tags.comment);
            found |= Take(decodeStream, "encoded_by", ref tags.encodedby);
            return found;
        }

        private static bool Take(DecodeStream stream, string key, ref string field)
        {
            string value;
            if (!stream.Tags.TryGetValue(key, out value))
                return false;

            field = value;
            return true;
        }
    }
}
