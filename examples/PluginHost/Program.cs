// Example that does the CAD host's part for the two plug-ins (001, 002) and no more: it runs their
// load hooks, then the LISP function or command named on its command line, e.g.
//     PluginHost ace_xaml_sigupdsamedwg 3 2
//     PluginHost AECOPYPROJECT
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Electrical.Project;
using Autodesk.Electrical.XamlDialogs;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace PluginHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Every type of the two plug-in assemblies, each assembly reached through one of its
            // types; both the load hooks and the name lookup search this array.
            Type[] types = new[] { typeof(DialogApp).Assembly, typeof(ProjectApp).Assembly }
                .SelectMany(assembly => assembly.GetTypes()).ToArray();
            // Each concrete IExtensionApplication is built with its parameterless constructor and
            // initialized before the named function runs.
            IExtensionApplication[] apps = types
                .Where(type => typeof(IExtensionApplication).IsAssignableFrom(type) && !type.IsAbstract)
                .Select(type => (IExtensionApplication)Activator.CreateInstance(type)).ToArray();
            foreach (IExtensionApplication app in apps)
            {
                app.Initialize();
            }
            try
            {
                return Run(types, args);
            }
            finally
            {
                // Terminate runs in finally, so plug-ins are unloaded even when the invoked method
                // throws.
                foreach (IExtensionApplication app in apps)
                {
                    app.Terminate();
                }
            }
        }

        private static int Run(Type[] types, string[] args)
        {
            string name = args.Length > 0 ? args[0] : string.Empty;
            // Only public methods are searched, and the first method whose LISP or command name
            // matches, ignoring case, is the one run.
            foreach (MethodInfo method in types.SelectMany(type => type.GetMethods()))
            {
                var lisp = method.GetCustomAttribute<LispFunctionAttribute>();
                var command = method.GetCustomAttribute<CommandMethodAttribute>();
                if (lisp != null && string.Equals(lisp.GlobalName, name, StringComparison.OrdinalIgnoreCase))
                {
                    // LISP hands its arguments as integers, and no arguments as null.
                    ResultBuffer arguments = null;
                    // Example: "ace_xaml_sigupdsamedwg 3 2" builds a buffer of two Int32 values, 3
                    // and 2; an argument that is not an integer makes int.Parse throw.
                    foreach (string arg in args.Skip(1))
                    {
                        arguments = arguments ?? new ResultBuffer();
                        arguments.Add(new TypedValue((int)LispDataType.Int32, int.Parse(arg)));
                    }
                    // LISP functions are invoked as static methods; each returned value prints as
                    // its type name and value, e.g. "Text abc".
                    var result = (ResultBuffer)method.Invoke(null, new object[] { arguments });
                    foreach (TypedValue value in result.AsArray())
                    {
                        Console.WriteLine("{0} {1}", (LispDataType)value.TypeCode, value.Value);
                    }
                    return 0;
                }
                if (command != null && string.Equals(command.GlobalName, name, StringComparison.OrdinalIgnoreCase))
                {
                    // Commands get a new Drawing1.dwg document as the active one before they run.
                    Application.DocumentManager.MdiActiveDocument = new Document("Drawing1.dwg");
                    // An instance command method runs on a new object of its declaring type.
                    method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), null);
                    return 0;
                }
            }
            // Exit code 1 marks a name that no method registers; a run that finishes returns 0.
            Console.WriteLine("Unknown command or LISP function: {0}", name);
            return 1;
        }
    }
}
