using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Electrical.XamlDialogs
{
    /// <summary>
    /// Both members are empty. AutoCAD calls them when the assembly is loaded and unloaded.
    /// </summary>
    public class DialogApp : IExtensionApplication
    {
        /// <summary>
        /// Initializes are executed when the plug in starts.
        /// </summary>
        public void Initialize() { }

        /// <summary>
        /// Termination are executed when AutoCAD is closed or when this
        /// plug-in is unloaded.
        /// </summary>
        public void Terminate() { }
    }
}
