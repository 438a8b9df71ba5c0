#pragma warning disable 1591

namespace AudioTranscoder.Properties {
    
    
    /// <summary>
    ///  Provides access to all the Resources
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ResGen", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AudioTranscoder.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// InitialInputText
        /// </summary>
        internal static string InitialInputText {
            get {
                return ResourceManager.GetString("InitialInputText", resourceCulture);
            }
        }
        
        /// <summary>
        /// InitialOutputText
        /// </summary>
        internal static string InitialOutputText {
            get {
                return ResourceManager.GetString("InitialOutputText", resourceCulture);
            }
        }
                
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
