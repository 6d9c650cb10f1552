namespace Autodesk.MigrationAssistant.Model
{
    using System;

    /// <summary>
    /// Progress of a migration, from 0 to 100.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }
}
