// Stand-in for the CAD host's telemetry: it is never operational, so nothing is recorded.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Internal
{
    public class CipUtils
    {
        private static readonly CipUtils mInstance = new CipUtils();

        public static CipUtils Instance()
        {
            return mInstance;
        }

        public bool IsOperational()
        {
            return false;
        }

        public void WaypointReachedWithAttributes(string waypoint, string value, Dictionary<string, string> attributes)
        {
        }
    }
}
