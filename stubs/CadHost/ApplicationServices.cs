// Stand-in for the CAD host's application services: only the types that 001 and 002 use.
// The stand-in has no open drawing, no LISP and no help viewer.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>An open drawing.</summary>
    public class Document
    {
        public Document(string name)
        {
            Name = name;
            Database = new Database(name);
            Editor = new Editor();
        }

        public string Name { get; private set; }

        public Database Database { get; private set; }

        public Editor Editor { get; private set; }

        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }

        /// <summary>Queues a string for the command line; here it is written to standard output.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Console.Write(command);
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>The open drawings; the stand-in starts with none.</summary>
    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> mDocuments = new List<Document>();

        public Document MdiActiveDocument { get; set; }

        public IEnumerator GetEnumerator()
        {
            return mDocuments.GetEnumerator();
        }
    }

    /// <summary>The host's main window; the stand-in has none, so its handle is zero.</summary>
    public class HostWindow
    {
        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }
    }

    public static class Application
    {
        /// <summary>Opens a help topic; the stand-in has no help viewer.</summary>
        public static void InvokeHelp(string helpFile, string topic)
        {
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly DocumentCollection mDocumentManager = new DocumentCollection();
        private static readonly HostWindow mMainWindow = new HostWindow();
        private static readonly Dictionary<string, object> mSystemVariables = new Dictionary<string, object>
        {
            { "DBMOD", (short)0 },
        };

        public static DocumentCollection DocumentManager
        {
            get { return mDocumentManager; }
        }

        public static HostWindow MainWindow
        {
            get { return mMainWindow; }
        }

        /// <summary>Calls a LISP function; there is no LISP here, so the answer is an empty buffer.</summary>
        public static ResultBuffer Invoke(ResultBuffer args)
        {
            return new ResultBuffer();
        }

        public static object GetSystemVariable(string name)
        {
            object value;
            return mSystemVariables.TryGetValue(name.ToUpperInvariant(), out value) ? value : null;
        }
    }
}
