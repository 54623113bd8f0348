using Torritix.Clarity.MVVM;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    /// <summary>
    /// Maintains data required to store account credentials
    /// </summary>
    public class AccountViewModel : ViewModel
    {
        /// <summary>
        /// Domain component of the account
        /// </summary>
        private string _domain;

        /// <summary>
        /// Username component of the account
        /// </summary>
        private string _username;

        /// <summary>
        /// Password component of the account
        /// </summary>
        private string _pwd;

        /// <summary>
        /// Second entry of the password
        /// </summary>
        private string _pwdConfirm;

        /// <summary>
        /// Indicates any validation error messages
        /// </summary>
        private string _message;

        /// <summary>
        /// Resource identity to a localized string
        /// </summary>
        private string _passwordConfirmationFailedId = string.Empty;

        /// <summary>
        /// Constructs object
        /// </summary>
        /// <param name="pwdConfirmFailedId">Resource identity value to a localized error message</param>
        public AccountViewModel(string pwdConfirmFailedId = "localPasswordConfirmationFailed")
        {
            // A null id is stored as given. The lookup at mismatch time then uses that value.
            this._passwordConfirmationFailedId = pwdConfirmFailedId;
        }

        /// <summary>
        /// Gets or sets the account domain
        /// </summary>
        public string Domain
        {
            get
            {
                return this._domain;
            }

            set
            {
                this._domain = value;
                this.RaisePropertyChanged(() => this.Domain);
            }
        }

        /// <summary>
        /// Gets or sets the account user name
        /// </summary>
        public string Username
        {
            get
            {
                return _username;
            }

            set
            {
                this._username = value;
                this.RaisePropertyChanged(() => this.Username);
            }
        }

        /// <summary>
        /// Gets or sets the account password
        /// </summary>
        public string Password
        {
            get
            {
                return this._pwd;
            }

            set
            {
                this._pwd = value;
                this.RaisePropertyChanged(() => this.Password);
                // Validation runs after the change notification, so a Message update is raised as
                // a separate change. Either field changing re-runs the comparison.
                ValidatePassword();
            }
        }

        /// <summary>
        /// Gets or sets the account password confirmation
        /// </summary>
        public string PasswordConfirmation
        {
            get
            {
                return this._pwdConfirm;
            }

            set
            {
                _pwdConfirm = value;
                this.RaisePropertyChanged(() => this.PasswordConfirmation);
                // Validating on both setters keeps Message correct whichever field is typed last.
                // For example, "abc" then "abd" sets the error, and then changing Password to
                // "abd" clears it.
                ValidatePassword();
            }
        }

        /// <summary>
        /// Gets or sets any validation messages
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }

        /// <summary>
        /// Compares the values of Password and PasswordConfirmation 
        /// and generates an error if the values are not equal
        /// </summary>
        private void ValidatePassword()
        {
            // Perform only if both values have been provided
            if (!string.IsNullOrEmpty(this.PasswordConfirmation) && !string.IsNullOrEmpty(this.Password))
            {
                // String.Equals here is an ordinal, case-sensitive comparison. "Secret" and
                // "secret" count as a mismatch.
                if (this.Password.Equals(this.PasswordConfirmation))
                {
                    // Clear any errors
                    this.Message = string.Empty;
                }
                else
                {
                    // The mismatch text comes from the resource id given at construction. The
                    // account setup page passes a different id for each account.
                    this.Message = App.TryLoadResource<string>(this._passwordConfirmationFailedId);
                }
            }
            else
            {
                // Clear any errors
                this.Message = string.Empty;
            }
        }
    }
}
