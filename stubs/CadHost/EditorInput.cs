// Stand-in for the CAD host's command-line editor: the type only.
namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
    }
}
