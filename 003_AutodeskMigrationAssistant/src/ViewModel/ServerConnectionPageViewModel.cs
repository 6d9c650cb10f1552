namespace Autodesk.MigrationAssistant.ViewModel
{
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Security;

    using Autodesk.MigrationAssistant.Model;
    using Autodesk.MigrationAssistant.Properties;

    /// <summary>
    /// This class is main view-model of ServerConnectionPage.
    /// </summary>
    internal class ServerConnectionPageViewModel : WizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Help murl suffix for ServerConnectionPage.
        /// </summary>
        private const string HELP_MURL_SUFFIX = "-connect";

        private const PageType PAGE_TYPE = PageType.ServerConnectionPage;

        private string mServerLink = string.Empty;

        private string mUserID = string.Empty;

        private SecureString mPassword = new SecureString();

        private AuthenticationType mAuthMode;

        private IDbConfigurationService mConfigService;

        private string mServerErrorMsg = "SQL Server link error";

        private bool mIsServerListEnabled;

        private bool mIsServerPathError;

        private bool mIsLoginFailed;

        /// <summary>
        /// Initializes a new instance of the ServerConnectionPageViewModel class.
        /// </summary>
        public ServerConnectionPageViewModel() : base()
        {
            // The service is created here and never replaced in the code shown. CanGoToNextPage
            // still checks it for null and, in that case, returns false without setting any error
            // flag or message.
            mConfigService = new DatabaseConfigurationService();
            NavigationPanelSetting.IsHelpVisible = true;
            NavigationPanelSetting.IsNextVisible = true;
            NavigationPanelSetting.IsBackVisible = true;
        }


        /// <summary>
        /// Define the link of server which reference the ServerPath.
        /// </summary>
        public string ServerLink
        {
            get
            {
                return mServerLink;
            }
            set
            {
                // Only a real change clears the server path flag, so re-assigning the same text
                // keeps a visible error. The reset also goes through the base, which clears the
                // page-wide flag and message.
                if (value != mServerLink)
                {
                    ResetValidationError(ClearErrorType.ClearServerPathErr);
                }
                SetProperty(ref mServerLink, value);
            }
        }

        /// <summary>
        /// Define whether the error is caused by wrong ServerLink.
        /// </summary>
        public bool IsServerPathError
        {
            get
            {
                return mIsServerPathError;
            }
            set
            {
                SetProperty(ref mIsServerPathError, value);
            }
        }

        /// <summary>
        /// Define the message of the server related error.
        /// </summary>
        public string ServerErrorMessage
        {
            get
            {
                return mServerErrorMsg;
            }
            set
            {
                SetProperty(ref mServerErrorMsg, value);
            }
        }

        /// <summary>
        /// Define User ID for SQL authentication.
        /// </summary>
        public string UserID
        {
            get
            {
                return mUserID;
            }
            set
            {
                // A real change clears only the login failure flag. The server path flag is left
                // in place, though the page-wide message is cleared by the base reset.
                if (mUserID != value)
                {
                    ResetValidationError(ClearErrorType.ClearLoginFailed);
                }
                SetProperty(ref mUserID, value);
            }
        }

        /// <summary>
        /// Define Password for SQL authentication.
        /// </summary>
        public SecureString AuthPassword
        {
            get
            {
                return mPassword;
            }
            set
            {
                // SecureString is compared by reference, so assigning a new instance always counts
                // as a change, even if it holds the same characters.
                if (value != mPassword)
                {
                    ResetValidationError(ClearErrorType.ClearLoginFailed);
                }
                SetProperty(ref mPassword, value);
            }
        }

        /// <summary>
        /// Define the authentication mode used to log on to the Server.
        /// </summary>
        public AuthenticationType AuthMode
        {
            get
            {
                return mAuthMode;
            }
            set
            {
                // Only a switch to Windows authentication clears the login failure flag, because
                // in that mode the user ID and password are not put into the connection string.
                // Switching to SQL authentication keeps an existing flag.
                if (value == AuthenticationType.WindowsAuthenticationMode && value != mAuthMode)
                {
                    ResetValidationError(ClearErrorType.ClearLoginFailed);
                }
                SetProperty(ref mAuthMode, value);

                // Since when authentication mode changed, forced to refresh validation of userID.
                OnPropertyChanged("UserID");
            }
        }

        /// <summary>
        /// Define whether the error is caused by authentication problems.
        /// </summary>
        public bool IsLoginFailed
        {
            get
            {
                return mIsLoginFailed;
            }
            set
            {
                SetProperty(ref mIsLoginFailed, value);
            }
        }

        /// <summary>
        /// Define whether the item is available in View.
        /// </summary>
        public bool IsServerListEnabled
        {
            get
            {
                return mIsServerListEnabled;
            }
            set
            {
                SetProperty(ref mIsServerListEnabled, value);
            }
        }

        /// <summary>
        /// Get the connection context which include properties related to the target SQL Server and user login.
        /// </summary>
        public override string ConnectionContext
        {
            get
            {
                // The connection string is rebuilt from the current fields on every read. A value
                // stored through the inherited setter is never returned by this getter. With
                // PersistSecurityInfo off, an opened connection no longer reports the password in
                // its ConnectionString. With pooling on, identical strings share pooled
                // connections.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
                {
                    DataSource = ServerLink,
                    PersistSecurityInfo = false,
                    Pooling = true
                };

                if (AuthMode == AuthenticationType.WindowsAuthenticationMode)
                {
                    builder.IntegratedSecurity = true;
                }
                else
                {
                    builder.IntegratedSecurity = false;
                    builder.UserID = UserID;
                    // The password is turned into an ordinary string here and becomes part of the
                    // returned text.
                    builder.Password = View.PasswordHelper.SecureStringToString(AuthPassword);
                }

                return builder.ConnectionString;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get
            {
                // This is always empty, so no object-level error is ever reported.
                return string.Empty;
            }
        }

        /// <summary>
        /// Validate properties.
        /// </summary>
        /// <param name="columnName">Target property to validate.</param>
        /// <returns>Validation error message.</returns>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                // WPF queries this indexer when a bound property is validated, and the page uses
                // that call to recompute the Next button. Because the result is always empty, no
                // field ever shows a validation error from here.
                switch (columnName)
                {
                    case "ServerLink":
                        UpdateNextButtonStatus();
                        break;
                    case "UserID":
                        UpdateNextButtonStatus();
                        break;
                    case "AuthMode":
                        UpdateNextButtonStatus();
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Update the status of the next button.
        /// </summary>
        private void UpdateNextButtonStatus()
        {
            // A server link is required in both modes.
            if (string.IsNullOrEmpty(ServerLink))
            {
                NavigationPanelSetting.IsNextEnabled = false;
                return;
            }

            // SQL authentication also needs a user ID. An empty password is accepted.
            if (AuthMode == AuthenticationType.SQLAuthenticationMode && string.IsNullOrEmpty(UserID))
            {
                NavigationPanelSetting.IsNextEnabled = false;
                return;
            }

            NavigationPanelSetting.IsNextEnabled = true;
        }

        /// <summary>
        /// Detect whether could go to next page by validating the connection.
        /// </summary>
        /// <returns>Whether can go next page.</returns>
        public override bool CanGoToNextPage()
        {
            // Clear previous detection result
            ResetValidationError();

            if (mConfigService == null)
            {
                return false;
            }

            ServerErrorType errType;
            // ConnectionContext is read once here, so the attempt uses the field values as they
            // are at this moment.
            bool succeedToConnect = mConfigService.TryToConnect(ConnectionContext, out errType);

            if (succeedToConnect)
            {
                // ServerPath changes only after a successful connection, so later pages see the
                // last server that actually connected.
                ServerPath = ServerLink;
                return true;
            }
            else
            {
                UpdateErrorStatus(errType);
                return false;
            }
        }

        /// <summary>
        /// Update error information.
        /// </summary>
        /// <param name="errType">Error type.</param>
        private void UpdateErrorStatus(ServerErrorType errType)
        {
            // This flag is set for every failure type. For an unlisted type the message stays
            // empty, because CanGoToNextPage cleared it first.
            IsValidationError = true;

            switch (errType)
            {
                case ServerErrorType.DataSourceError:
                case ServerErrorType.TimeoutError:
                case ServerErrorType.ConnectionError:
                    IsServerPathError = true;
                    ValidationErrorMsg = Resources.ConnectionErrorMessage;
                    break;
                case ServerErrorType.LoginFailedError:
                    // Under Windows authentication no field is flagged; only the message is set.
                    // The same holds for permission errors.
                    if (AuthMode == AuthenticationType.SQLAuthenticationMode)
                    {
                        IsLoginFailed = true;
                    }

                    ValidationErrorMsg = Resources.AuthenticationErrorMessage;
                    break;
                case ServerErrorType.PermissionError:
                    if (AuthMode == AuthenticationType.SQLAuthenticationMode)
                    {
                        IsLoginFailed = true;
                    }

                    ValidationErrorMsg = Resources.PersionErrorMessage;
                    break;
                // A generic SQL error flags neither the server path nor the login fields.
                case ServerErrorType.GenericSqlError:
                    ValidationErrorMsg = Resources.GenericSqlErrorMessage;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reset validation error.
        /// Default is clear all the page errors. Otherwise just clear the specific error.
        /// </summary>
        /// <param name="clearType">Error type</param>
        public override void ResetValidationError(ClearErrorType clearType = ClearErrorType.All)
        {
            // The base call runs for every clearType, so even a targeted clear wipes the page-wide
            // flag and message.
            base.ResetValidationError();
            switch(clearType)
            {
                case ClearErrorType.All:
                    IsServerPathError = false;
                    IsLoginFailed = false;
                    break;
                case ClearErrorType.ClearLoginFailed:
                    IsLoginFailed = false;
                    break;
                case ClearErrorType.ClearServerPathErr:
                    IsServerPathError = false;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Reset authentication information
        /// </summary>
        public void ResetAuthenticationInfo()
        {
            // In Windows mode the SQL credentials are kept. Values are assigned through the
            // properties, so a real change also clears the login failure flag.
            if (AuthMode == AuthenticationType.SQLAuthenticationMode)
            {
                UserID = string.Empty;
                AuthPassword = new SecureString();
            }
        }

        /// <summary>
        /// Get help murl suffix
        /// </summary>
        public override string GetHelpMurlSuffix
        {
            get
            {
                return HELP_MURL_SUFFIX;
            }
        }

        /// <summary>
        /// Get page type
        /// </summary>
        public override PageType GetPageType
        {
            get
            {
                return PageType.ServerConnectionPage;
            }
        }

        /// <summary>
        /// Get page title
        /// </summary>
        public override string PageTitle
        {
            get
            {
                return Resources.ServerConnectionPageTitle;
            }
        }
    }
}
