// Stand-in for the CAD host's database services: only the types that 001 and 002 use.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>One value with its type code.</summary>
    public struct TypedValue
    {
        public TypedValue(int typeCode, object value = null)
        {
            TypeCode = typeCode;
            Value = value;
        }

        public int TypeCode { get; private set; }

        public object Value { get; private set; }
    }

    /// <summary>
    /// An ordered list of typed values, as LISP hands arguments and results. The host's buffer
    /// holds native memory; this one holds managed values, which Dispose clears.
    /// </summary>
    public class ResultBuffer : System.IDisposable
    {
        private readonly List<TypedValue> mValues = new List<TypedValue>();

        public void Add(TypedValue value)
        {
            mValues.Add(value);
        }

        public TypedValue[] AsArray()
        {
            return mValues.ToArray();
        }

        public void Dispose()
        {
            mValues.Clear();
        }
    }

    public enum DwgVersion
    {
        Current,
    }

    public class SecurityParameters
    {
    }

    /// <summary>A drawing database. The stand-in holds no drawing, so SaveAs writes nothing.</summary>
    public class Database
    {
        public Database(string fileName)
        {
            Filename = fileName;
        }

        public string Filename { get; private set; }

        public SecurityParameters SecurityParameters { get; set; }

        public void SaveAs(string fileName, bool bakAndRename, DwgVersion version, SecurityParameters security)
        {
            Filename = fileName;
        }
    }
}
