using System;
using System.Windows.Forms;

namespace AudioTranscoder
{
    static class Program
    {
        /// <summary>
        /// args: an optional input file and an optional format (for example "song.wav mp3").
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            AudioTranscoder form = new AudioTranscoder();
            form._args = args;
            Application.Run(form);
        }
    }
}
