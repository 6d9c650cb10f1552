/*
 * Holds a visible flag and an enabled flag for each wizard navigation button: Help, Start Over,
 * Next, Cancel, Close, Back, Create and Migrate. Each property reads its backing field and writes
 * through SetProperty, inherited from BindableBase. Visibility and enablement are separate fields,
 * so a button can be shown but disabled or enabled but hidden. Fields without an initializer start
 * false: by default only Help and Back are visible, and every button except Create and Migrate is
 * enabled.
 */
using Autodesk.MigrationAssistant.ViewModel;

namespace Autodesk.MigrationAssistant.Model
{
    class NavigationPanel : BindableBase
    {

        /// <summary>
        /// Help is one of only two buttons, with Back, that start visible.
        /// </summary>
        private bool mIsHelpVisible = true;
        public bool IsHelpVisible
        {
            get
            {
                return mIsHelpVisible;
            }
            set
            {
                SetProperty(ref mIsHelpVisible, value);
            }
        }

        private bool mIsHelpEnabled = true;
        public bool IsHelpEnabled
        {
            get
            {
                return mIsHelpEnabled;
            }
            set
            {
                SetProperty(ref mIsHelpEnabled, value);
            }
        }

        /// <summary>
        /// Start Over starts hidden but enabled, so setting IsStartOverVisible is enough to make it
        /// usable.
        /// </summary>
        private bool mIsStartOverVisible = false;
        public bool IsStartOverVisible
        {
            get
            {
                return mIsStartOverVisible;
            }
            set
            {
                SetProperty(ref mIsStartOverVisible, value);
            }
        }

        private bool mIsStartOverEnabled = true;
        public bool IsStartOverEnabled
        {
            get
            {
                return mIsStartOverEnabled;
            }
            set
            {
                SetProperty(ref mIsStartOverEnabled, value);
            }
        }


        /// <summary>
        /// With no initializer, Next starts hidden while its enabled flag below starts true.
        /// </summary>
        private bool mIsNextVisible;
        public bool IsNextVisible
        {
            get
            {
                return mIsNextVisible;
            }
            set
            {
                SetProperty(ref mIsNextVisible, value);
            }
        }

        private bool mIsNextEnabled = true;
        public bool IsNextEnabled
        {
            get
            {
                return mIsNextEnabled;
            }
            set
            {
                SetProperty(ref mIsNextEnabled, value);
            }
        }

        /// <summary>
        /// Cancel, like Next, starts hidden but enabled.
        /// </summary>
        private bool mIsCancelVisible;
        public bool IsCancelVisible
        {
            get
            {
                return mIsCancelVisible;
            }
            set
            {
                SetProperty(ref mIsCancelVisible, value);
            }
        }

        private bool mIsCancelEnabled = true;
        public bool IsCancelEnabled
        {
            get
            {
                return mIsCancelEnabled;
            }
            set
            {
                SetProperty(ref mIsCancelEnabled, value);
            }
        }

        /// <summary>
        /// Close starts enabled but hidden; this pair declares its enabled flag before its visible
        /// flag.
        /// </summary>
        private bool mIsCloseEnabled = true;

        public bool IsCloseEnabled
        {
            get
            {
                return mIsCloseEnabled;
            }
            set
            {
                SetProperty(ref mIsCloseEnabled, value);
            }
        }

        private bool mIsCloseVisible;
        public bool IsCloseVisible
        {
            get
            {
                return mIsCloseVisible;
            }
            set
            {
                SetProperty(ref mIsCloseVisible, value);
            }
        }

        /// <summary>
        /// Back starts both visible and enabled.
        /// </summary>
        private bool mIsBackVisible = true;
        public bool IsBackVisible
        {
            get
            {
                return mIsBackVisible;
            }
            set
            {
                SetProperty(ref mIsBackVisible, value);
            }
        }

        private bool mIsBackEnabled = true;
        public bool IsBackEnabled
        {
            get
            {
                return mIsBackEnabled;
            }
            set
            {
                SetProperty(ref mIsBackEnabled, value);
            }
        }


        /// <summary>
        /// Create starts hidden, and its enabled flag below is explicitly false, so both flags must
        /// be set before it can be used.
        /// </summary>
        private bool mIsCreateVisible;
        public bool IsCreateVisible
        {
            get
            {
                return mIsCreateVisible;
            }
            set
            {
                SetProperty(ref mIsCreateVisible, value);
            }
        }

        private bool mIsCreateEnabled = false;
        public bool IsCreateEnabled
        {
            get
            {
                return mIsCreateEnabled;
            }
            set
            {
                SetProperty(ref mIsCreateEnabled, value);
            }
        }

        /// <summary>
        /// Migrate starts hidden and disabled through default values, so both flags must be set
        /// before it can be used.
        /// </summary>
        private bool mIsMigrateVisible;
        public bool IsMigrateVisible
        {
            get
            {
                return mIsMigrateVisible;
            }
            set
            {
                SetProperty(ref mIsMigrateVisible, value);
            }
        }

        private bool mIsMigrateEnabled;
        public bool IsMigrateEnabled
        {
            get
            {
                return mIsMigrateEnabled;
            }
            set
            {
                SetProperty(ref mIsMigrateEnabled, value);
            }
        }
    }
}
