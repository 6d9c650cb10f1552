// Stand-in for the CAD host's runtime API: only the types that 001 and 002 use.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Load hook that the host calls when it loads and unloads a plug-in.</summary>
    public interface IExtensionApplication
    {
        void Initialize();

        void Terminate();
    }

    /// <summary>Registers a static method as a LISP function under the given name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; private set; }
    }

    /// <summary>Registers a method as a host command.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GroupName = groupName;
            GlobalName = globalName;
            LocalizedNameId = localizedNameId;
            Flags = flags;
        }

        public string GroupName { get; private set; }

        public string GlobalName { get; private set; }

        public string LocalizedNameId { get; private set; }

        public CommandFlags Flags { get; private set; }
    }

    /// <summary>Names the class of an assembly that holds its commands.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Session = 1,
    }

    /// <summary>Type codes of the values that LISP and .NET exchange in a ResultBuffer.</summary>
    public enum LispDataType
    {
        Nil = 1,
        T_atom,
        Int16,
        Int32,
        Text,
        ListBegin,
        ListEnd,
    }
}
