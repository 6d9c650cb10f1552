namespace Autodesk.Electrical.XamlDialogs
{
    /// <summary>
    /// Data and processing of UI delegated from the dialog
    /// </summary>
    public class SigUpdOtherDwgViewModel
    {
        /// <summary>
        /// The fields start at zero, so a view model used without its setters reports no signals
        /// and kSkipOrClose.
        /// </summary>
        private int _srcCount;
        private int _destCount;
        private int _dwgCount;
        private int _userChoice;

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
            // Derived on every read and never stored, e.g. 3 source plus 2 destination gives 5.
            get
            {
                return _srcCount + _destCount;
            }
        }

        /// <summary>
        /// Number of drawings to process
        /// </summary>
        public int DrawingProcessCount
        {
            get
            {
                return _dwgCount;
            }
            set
            {
                _dwgCount = value;
            }
        }

        /// <summary>
        /// User's response to the dialog
        /// </summary>
        public int UserChoice
        {
            // Holds a DialogResponseCode as an int: 0 skip or close, 1 update, 2 task.
            get
            {
                return _userChoice;
            }
            set
            {
                _userChoice = value;
            }
        }
    }
}
