namespace Autodesk.Electrical.XamlDialogs
{
    /// <summary>
    /// Data and processing delegated from the dialog
    /// </summary>
    public class SigUpdSameDwgViewModel
    {
        /// <summary>
        /// Starts at zero, so an unset count displays as 0.
        /// </summary>
        private int _srcCount;
        private int _destCount;

        /// <summary>
        /// Number of signals pointed to from other drawings
        /// </summary>
        public int SourceSignalCount
        {
            get
            {
                return _srcCount;
            }
            set
            {
                _srcCount = value;
            }
        }

        /// <summary>
        /// Number of signals pointing to other drawings
        /// </summary>
        public int DestinationSignalCount
        {
            get
            {
                return _destCount;
            }
            set
            {
                _destCount = value;
            }
        }


        /// <summary>
        /// Number of signal arrows requiring update
        /// </summary>
        public int TotalSignalCount
        {
            // Derived on every read, e.g. 0 source plus 4 destination gives 4. The entry point
            // rejects a total below 1.
            get
            {
                return _srcCount + _destCount;
            }
        }
    }
}
