/*
 * Appends timestamped info and error lines to one log file in the temp folder, through a shared
 * instance created on first use. Each call opens the file in append mode, writes one line and
 * closes it, so nothing stays open between messages.
 */
using System;
using System.IO;

namespace Autodesk.MigrationAssistant.Model
{
    class ReportLogger
    {
        private static ReportLogger mInstance;
        public static ReportLogger Current
        {
            get
            {
                // Created on first access; later reads of Current return the same instance.
                if (mInstance == null)
                {
                    mInstance = new ReportLogger();
                }
                return mInstance;
            }
        }

        private string mFilePath = string.Empty;

        private ReportLogger()
        {
            // GetTempPath ends with a separator, so plain concatenation gives a path such as
            // C:\Temp\AceMigrationAssistant.log.
            mFilePath = Path.GetTempPath() + "AceMigrationAssistant.log";
        }

        public void LogInfo(string msg)
        {
            using (StreamWriter writer = File.AppendText(mFilePath))
            {
                string entry = string.Format("{0} : {1}",DateTime.Now.ToString(), msg);
                WriteMessage(entry, writer);
            }

        }

        public void LogError(string msg)
        {
            using (StreamWriter writer = File.AppendText(mFilePath))
            {
                // Error entries differ from info entries only by the ****Error**** marker after
                // the timestamp.
                string entry = string.Format("{0} : ****Error**** {1}", DateTime.Now.ToString(), msg);
                WriteMessage(entry, writer);
            }
        }

        private void WriteMessage(string msg, TextWriter txtWriter)
        {
            // Only the write is guarded; opening the file in LogInfo or LogError happens outside
            // this try.
            try
            {
                txtWriter.WriteLine(msg);
            }
            catch
            {

            }
        }

    }
}
