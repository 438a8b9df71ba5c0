// Stand-in for the BASS.NET audio library (namespace Un4seen.Bass.AddOn.Enc).
using System;

namespace Un4seen.Bass.AddOn.Enc
{
    /// <summary>
    /// Told of an encoder's state; this program passes none.
    /// </summary>
    public delegate void ENCODENOTIFYPROC(int handle, int status, IntPtr user);
}
