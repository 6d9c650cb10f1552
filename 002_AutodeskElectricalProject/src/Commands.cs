/*
 * Implements the AECOPYPROJECT command. It shows CopyProjectDialog and, once the user confirms it,
 * reports a waypoint and saves any modified open drawings that belong to the source project. It
 * then queues a LISP call that performs the copy. The save step must succeed, which means the
 * source project file must exist, before anything is sent to LISP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AceMgdUtils;
using Autodesk.ACE.LispUtil;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[assembly: CommandClass(typeof(Autodesk.Electrical.Project.Commands))]

namespace Autodesk.Electrical.Project
{
    public class Commands
    {
        /// <summary>
        /// Session context lets SaveDocsInProject switch the active document while it saves each
        /// drawing.
        /// </summary>
        [CommandMethod("AceProjectCommands", "AECOPYPROJECT", "AECOPYPROJECT", CommandFlags.Session)]
        public void CopyProject()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (null != doc)
            {
                CopyProjectDialog dialog = new CopyProjectDialog();
                dialog.SetParentWindow(Application.MainWindow.Handle);
                dialog.ShowDialog();
                if (dialog.DialogResult == true)
                {
                    var strExistingProjectPath = dialog.ExistingProjectPath;
                    var strNewProjectPath = dialog.NewProjectPath;
                    var useSelectedProjectAsTemplate = dialog.UseSelectedProjectAsTemplate;
                    // NewProjectPath is null when the combined location and name fail path
                    // validation, so no copy is attempted.
                    if (dialog.NewProjectPath != null)
                    {
                        
                        Util.sendCopyProjectDialogWaypoint(useSelectedProjectAsTemplate);
                        // A false result means the source path is empty or missing, and the copy
                        // is skipped.
                        if (SaveDocsInProject(strExistingProjectPath))
                        {
                            if (doc.Editor != null)
                            {
                                // Backslashes are escape characters inside LISP string literals,
                                // so each one is doubled. For example, C:\P\a.wdp becomes
                                // C:\\P\\a.wdp, and LISP reads it back as the original path.
                                strExistingProjectPath = strExistingProjectPath.Replace(@"\", @"\\");
                                strNewProjectPath = strNewProjectPath.Replace(@"\", @"\\");

                                string token1 = "nil";
                                string token2 = "1";

                                // The order of the two trailing arguments encodes the checkbox.
                                // The template case sends "nil 1", and the non-template case swaps
                                // them to "1 nil".
                                if (!useSelectedProjectAsTemplate)
                                {
                                    string temp = token1;
                                    token1 = token2;
                                    token2 = temp;
                                }

                                // Don't call the (c:AECOPYPROJECT) command or use invoke(rbCommands) when there's no document open). See issue 480740 for more details.
                                doc.SendStringToExecute
                                    (string.Format("(wd_cpyprj_execute (list \"{0}\" \"{1}\" nil nil nil nil nil nil) {2} {3})\n",
                                    strExistingProjectPath, strNewProjectPath, token1, token2), true, false, false);
                            }
                        }
                    }
                }
            }
        }

        private bool IsReadOnly(Document doc)
        {
            FileInfo fileInf = new FileInfo(doc.Name);
            return fileInf.IsReadOnly;
        }
        /// <summary>
        /// Asks LISP for the project's file lists and saves every open, writable, modified drawing
        /// found in the list at index 4. It restores the originally active document afterwards and
        /// returns true only when the project file exists.
        /// </summary>
        private bool SaveDocsInProject(string projfilepath)
        {
            if (!string.IsNullOrEmpty(projfilepath) && System.IO.File.Exists(projfilepath))
            {
                ResultBuffer rbSource = new ResultBuffer();
                rbSource.Add(new TypedValue((int)LispDataType.Text, "wd_wdp_get_proj_file_lsts"));
                rbSource.Add(new TypedValue((int)LispDataType.Text, projfilepath));

                ResultBuffer rb = Application.Invoke(rbSource);

                // Contains is case-sensitive, so entries must be upper case to match the
                // upper-cased filenames below.
                List<string> drawingListInProject = ResultBufferHelper.GetStringListAtIndex(rb, 4);
                System.Collections.IEnumerator docs = Application.DocumentManager.GetEnumerator();
                if (docs != null)
                {
                    Document activeDoc = Application.DocumentManager.MdiActiveDocument;
                    while (docs.MoveNext())
                    {
                        Document doc = docs.Current as Document;
                        // A read-only file cannot be saved in place.
                        if (null == doc || IsReadOnly(doc))
                        {
                            continue;
                        }

                        var name = doc.Database.Filename.ToUpper();
                        if (!drawingListInProject.Contains(name))
                        {
                            continue;
                        }

                        // DBMOD is read from the active document, so each drawing must be made
                        // active before its modified state is checked.
                        if (Application.DocumentManager.MdiActiveDocument != doc)
                        {
                            Application.DocumentManager.MdiActiveDocument = doc;
                        }

                        using (doc.LockDocument())
                        {
                            short dbmod = (short)Application.GetSystemVariable("DBMOD");
                            // Zero means the drawing has no unsaved changes, so it is not
                            // rewritten.
                            if (dbmod != 0)
                            {
                                doc.Database.SaveAs(doc.Database.Filename, true, DwgVersion.Current, doc.Database.SecurityParameters);
                            }
                        }
                    }

                    // Puts back whichever document was active before the loop.
                    if (Application.DocumentManager.MdiActiveDocument != activeDoc)
                    {
                        Application.DocumentManager.MdiActiveDocument = activeDoc;
                    }
                }

                return true;
            }
            return false;
        }
    }
}
