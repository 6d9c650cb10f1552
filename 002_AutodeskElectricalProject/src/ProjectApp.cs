/*
 * Extension entry point whose Initialize and Terminate do nothing.
 */
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Electrical.Project
{
    public class ProjectApp : IExtensionApplication
    {
        public void Initialize()
        {
        }

        public void Terminate()
        {
        }
    }
}
