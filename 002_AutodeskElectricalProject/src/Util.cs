/*
 * Reports the copy-project dialog waypoint, tagged with whether the template checkbox was set.
 * Nothing is sent when CipUtils reports that it is not operational.
 */
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.Electrical.Project
{
    static class Util
    {
        public static void sendCopyProjectDialogWaypoint(bool useSelectedProjectTemplate)
        {
            if (Autodesk.AutoCAD.Internal.CipUtils.Instance().IsOperational())
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                // The checkbox state is sent as the string "1" or "0".
                attributes.Add("A_ACE_UseSelectedProjectCheckbox", useSelectedProjectTemplate ? "1" : "0");
                Autodesk.AutoCAD.Internal.CipUtils.Instance().WaypointReachedWithAttributes("W_ACE_CopyProjectDialog", "", attributes);
            }
        }

    }
}
