// Stand-in for the CAD host's electrical helper libraries: only the members that 002 calls.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AceMgdUtils
{
    public static class ProjectUtil
    {
        /// <summary>The stand-in has no active project, so the name is empty.</summary>
        public static string GetActiveProjectFileName()
        {
            return string.Empty;
        }
    }
}

namespace Autodesk.ACE.LispUtil
{
    public static class ResultBufferHelper
    {
        /// <summary>
        /// Reads the strings of the list that stands at the given top-level index of the buffer.
        /// A list counts as one item; the result is empty when that item is missing or no list.
        /// </summary>
        public static List<string> GetStringListAtIndex(ResultBuffer rb, int index)
        {
            List<string> result = new List<string>();
            if (rb == null)
            {
                return result;
            }

            int item = -1;
            int depth = 0;
            foreach (TypedValue value in rb.AsArray())
            {
                if (depth == 0)
                {
                    item++;
                }
                if (value.TypeCode == (int)LispDataType.ListBegin)
                {
                    depth++;
                }
                else if (value.TypeCode == (int)LispDataType.ListEnd)
                {
                    depth--;
                }
                else if (item == index && depth == 1 && value.TypeCode == (int)LispDataType.Text)
                {
                    result.Add((string)value.Value);
                }
            }
            return result;
        }
    }
}

namespace AceCommonWrapper
{
    public static class Common
    {
        /// <summary>Name of the host's electrical help file.</summary>
        public const string ACE_HELPFILENAME = "ace_help";
    }
}
