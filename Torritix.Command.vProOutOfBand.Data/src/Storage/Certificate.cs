/*
 * Describes a certificate by file path, friendly name and optional hash algorithm. It raises
 * PropertyChanged when the path or name changes. It also exposes fixed lists of hash algorithm
 * names and setup file versions.
 */
using System.ComponentModel;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public class Certificate : INotifyPropertyChanged
    {
        private string _certificatePath;
        public string CertificatePath
        {
            get { return _certificatePath; }
            set 
            {
                // The value is stored before the event is raised, so handlers that read
                // CertificatePath see the new value.
                _certificatePath = value;
                OnPropertyChanged("CertificatePath");
            }
        }
        private string _friendlyName;
        public string FriendlyName
        {
            get { return _friendlyName; }
            set 
            {
                _friendlyName = value;
                OnPropertyChanged("FriendlyName");
            }
        }

        /// <summary>
        /// This property raises no change notification, unlike CertificatePath and FriendlyName.
        /// </summary>
        public HashAlgorithmType? HashAlgorithm { get; set; }
        public readonly string[] HashAlgorithmStrings = new string[]{ "Unknown","sha1", "sha256", "sha384" };
        public readonly string[] SetupFileVersions = new string[] { "2", "2.1", "3", "4" };

        public Certificate() { }
        public Certificate(string certificatePath, string friendlyName, HashAlgorithmType? hashAlgorithm)
        {
            // The property setters raise PropertyChanged here, but no handler can be attached
            // while the constructor runs.
            CertificatePath = certificatePath;
            FriendlyName = friendlyName;
            HashAlgorithm = hashAlgorithm;
        }

        #region " INotifyPropertyChanged Implementation "

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if ( PropertyChanged != null)
                PropertyChanged( this, new PropertyChangedEventArgs(propertyName) );
        }

        #endregion

        public override string ToString()
        {
            return Log.CLASS_BEGIN + CertificatePath + Log.STR_DELIM + FriendlyName + Log.STR_DELIM + HashAlgorithm + Log.CLASS_END;
        }

    }
}
