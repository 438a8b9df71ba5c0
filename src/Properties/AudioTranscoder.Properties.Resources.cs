#pragma warning disable 1591

namespace AudioTranscoder.Properties {
    
    
    /// <summary>
    ///  Provides access to all the Resources
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ResGen", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
                
        /// <summary>
        /// OutputPrefix
        /// </summary>
        internal static string OutputPrefix {
            // Every output file name starts with this value, both in the source folder and in a
            // folder picked for CD audio.
            get {
                return ResourceManager.GetString("OutputPrefix");
            }
        }
    }
}
