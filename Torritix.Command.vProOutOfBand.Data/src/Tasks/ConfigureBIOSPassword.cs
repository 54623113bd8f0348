/*
 * A task that carries BIOS admin and system password settings: each password, flags for setting or
 * clearing it, length bounds, and error and reboot options. In memory, passwords exist only in the
 * form produced by Cryptor.ProtectPassword. The plain properties convert on every get and set,
 * while the Encrypted properties expose the stored form directly for copying to and from storage.
 * ToString reports flags and bounds but writes neither form of either password.
 */
using System;
using System.Text;

using Torritix.Command.vProOutOfBand.Utils.Encryption;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class ConfigureBIOSPassword : Task
    {
        /// <summary>
        /// Holds Cryptor.ProtectPassword output, not plain text; read and write it through
        /// AdminPassword unless the value is already in that form.
        /// </summary>
        private string _adminPassword;
        private bool _adminPasswordSet;
        private bool _adminPasswordLengthSet;
        private int _adminPasswordMin;
        private int _adminPasswordMax;
        private bool _adminPasswordClear;

        /// <summary>
        /// The protected form of the system password, kept under the same rule as _adminPassword.
        /// </summary>
        private string _systemPassword;
        private bool _systemPasswordSet;
        private bool _systemPasswordLengthSet;
        private int _systemPasswordMin;
        private int _systemPasswordMax;
        private bool _systemPasswordClear;

        private bool _continueOnError;           
        private bool _reboot;

        /// <summary>
        /// The passwords are assigned through their protecting setters, so the fields hold Cryptor
        /// output from the start. The Set, LengthSet and Clear flags keep their default of false,
        /// and both length bounds start at 0.
        /// </summary>
        public ConfigureBIOSPassword()
        {
            TaskType = TaskType.ConfigureBIOSPassword;

            AdminPassword = string.Empty;
            AdminPasswordMin = 0;
            AdminPasswordMax = 0;

            SystemPassword = string.Empty;
            SystemPasswordMin = 0;
            SystemPasswordMax = 0;

            ContinueOnError = true;
            Reboot = true;
        }


        public String AdminPassword
        {
            // Each read calls UnprotectPassword again, so it returns a fresh plain string and
            // leaves the stored field unchanged.
            get { return Cryptor.UnprotectPassword(_adminPassword); }
            set { _adminPassword = Cryptor.ProtectPassword(value); }
        }

        /// <summary>
        /// Bypasses Cryptor in both directions; a value written here must already be
        /// ProtectPassword output for AdminPassword to read it back as intended.
        /// </summary>
        public string AdminPasswordEncrypted
        {
            get { return _adminPassword; }
            set { _adminPassword = value; } //Dangerous to use unless retrieving from DB.
        }

        public bool AdminPasswordSet
        {
            get { return _adminPasswordSet; }
            set { _adminPasswordSet = value; }
        }

        public bool AdminPasswordLengthSet
        {
            get { return _adminPasswordLengthSet; }
            set { _adminPasswordLengthSet = value; }
        }

        public int AdminPasswordMin
        {
            get { return _adminPasswordMin; }
            set { _adminPasswordMin = value; }
        }

        public int AdminPasswordMax
        {
            get { return _adminPasswordMax; }
            set { _adminPasswordMax = value; }
        }

        public bool AdminPasswordClear
        {
            get { return _adminPasswordClear; }
            set { _adminPasswordClear = value; }
        }

   
        public String SystemPassword
        {
            get { return Cryptor.UnprotectPassword(_systemPassword); }
            set { _systemPassword = Cryptor.ProtectPassword(value); }
        }

        /// <summary>
        /// Works like AdminPasswordEncrypted, for the system password.
        /// </summary>
        public string SystemPasswordEncrypted
        {
            get { return _systemPassword; }
            set { _systemPassword = value; } //Dangerous to use unless retrieving from DB.
        }

        public bool SystemPasswordSet
        {
            get { return _systemPasswordSet; }
            set { _systemPasswordSet = value; }
        }

        public bool SystemPasswordLengthSet
        {
            get { return _systemPasswordLengthSet; }
            set { _systemPasswordLengthSet = value; }
        }

        public int SystemPasswordMin
        {
            get { return _systemPasswordMin; }
            set { _systemPasswordMin = value; }
        }

        public int SystemPasswordMax
        {
            get { return _systemPasswordMax; }
            set { _systemPasswordMax = value; }
        }

        public bool SystemPasswordClear
        {
            get { return _systemPasswordClear; }
            set { _systemPasswordClear = value; }
        }


        public bool ContinueOnError
        {
            get { return _continueOnError; }
            set { _continueOnError = value; }
        }

        public bool Reboot
        {
            get { return _reboot; }
            set { _reboot = value; }
        }



        /// <summary>
        /// Leaves out both passwords in both forms; only flags, bounds and the two options appear,
        /// with admin settings before system settings.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBld = new StringBuilder(base.ToString() + Log.STR_DELIM);

            strBld.Append("AdminPasswordClear: " + AdminPasswordClear + Log.STR_DELIM);
            strBld.Append("AdminPasswordSet: " + AdminPasswordSet + Log.STR_DELIM);
            strBld.Append("AdminPasswordLengthSet: " + AdminPasswordLengthSet + Log.STR_DELIM);
            strBld.Append("AdminPasswordMin: " + AdminPasswordMin + Log.STR_DELIM);
            strBld.Append("AdminPasswordMax: " + AdminPasswordMax + Log.STR_DELIM);

            strBld.Append("SystemPasswordClear: " + SystemPasswordClear + Log.STR_DELIM);
            strBld.Append("SystemPasswordSet: " + SystemPasswordSet + Log.STR_DELIM);
            strBld.Append("SystemPasswordLengthSet: " + SystemPasswordLengthSet + Log.STR_DELIM);
            strBld.Append("SystemPasswordMin: " + SystemPasswordMin + Log.STR_DELIM);
            strBld.Append("SystemPasswordMax: " + SystemPasswordMax + Log.STR_DELIM);

            strBld.Append("ContinueOnError: " + ContinueOnError + Log.STR_DELIM);
            strBld.Append("Reboot: " + Reboot + Log.CLASS_END);

            return strBld.ToString();
        }

    }
}
