/*
 * Starts the WPF application. The constructor merges the shared style and template dictionaries,
 * then the localized string dictionaries, and only then reads localized captions into the message
 * box defaults, because those lookups need the strings to be loaded first. OnStartup shows a
 * splash image and opens the main window. Static helpers give the rest of the program resource
 * lookup (one throwing, one returning null), alert popups built from string resources, the
 * executable's path, name and folder, and a way to run a value converter from code with the
 * current UI culture.
 */
using Torritix.Clarity.Controls;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public partial class App : Application
    {
        public enum ReturnCodes : int
        {
            Normal = 0,
            Error = 1,
            FatalError = 2,
            SetupCancelledByUser = 3
        }

        public App()
            : base()
        {
            // Load general app resources
            this.Resources = new ResourceDictionary();
            // WPF searches merged dictionaries from the last one added backward, so a key in a
            // later dictionary hides the same key in an earlier one. This includes the string
            // dictionaries added by SetupLocalization.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Clarity;component/ResourceLibrary.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/Styles/Global.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/DataTemplates/ClientSystem.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/DataTemplates/Reports.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Resources/DataTemplates/Summary.xaml", UriKind.Relative) });

            // Setup localization
            this.SetupLocalization();

            // Setup the Default Handling for the Message Box
            Torritix_MessageBox.DefaultTitle = FindResource("localApplicationTitle") as string;
            // FindResource throws when a key is missing, so these lookups need at least the
            // default string dictionary to be merged. The 'as' casts give null when a resource
            // exists but has another type.
            Torritix_MessageBox.DefaultIcon = FindResource("AppIcon") as ImageSource;
            Torritix_MessageBox.OkText = FindResource("localOKButton") as string;
            Torritix_MessageBox.CancelText = FindResource("localCancelButton") as string;
            Torritix_MessageBox.YesText = FindResource("localYesButton") as string;
            Torritix_MessageBox.NoText = FindResource("localNoButton") as string;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Setup and start the splash screen
            SplashScreen splash = null;
            if (IsIntegrationSuite)
            {
                splash = new SplashScreen(@".\Resources\Images\splash-dcis.png");
            }
            else
            {
                splash = new SplashScreen(@".\Resources\Images\splash-dciv.png");
            }

            if (splash != null)
            {
                // Passing autoClose as true lets WPF close the splash by itself after startup, so
                // no code has to close it later.
                splash.Show(true);
            }

            MainWindow main = new MainWindow();
            main.Show();
        }

        public static bool IsIntegrationSuite
        {
            get
            {
                var result = false;
                result = false;
                return result;
            }
        }

        public static string Language { get; private set; }

        /// <summary>
        /// Merges up to three string dictionaries, from general to specific, so later keys win and
        /// missing keys fall back to earlier ones. With no registry override and a UI culture of
        /// 'de-AT', it loads 'default', then 'de', then 'de-at'. An override such as 'fr-CA'
        /// replaces the culture in both later steps.
        /// </summary>
        private void SetupLocalization()
        {
            // Load the default language as a backup in case we don't have all the resources for the current locale
            TryLoadResources("default");

            var lang = RegistryPath.ReadValue<string>(RegistryPath.UserInterface.LanguageOverride, string.Empty);
            if (string.IsNullOrEmpty(lang))
            {
                lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            else if (lang.Contains("-"))
            {
                // An override such as 'de-DE' is cut to 'de' here, and the full value is read
                // again below for the more specific dictionary.
                lang = lang.Split(new char[] { '-' })[0];
            }

            // Load the case of two-letter locale (e.g. 'en') or the language override
            TryLoadResources(lang);

            // Load the full culture name (e.g. 'en-us') or the language override
            lang = RegistryPath.ReadValue<string>(RegistryPath.UserInterface.LanguageOverride, string.Empty);
            if (string.IsNullOrEmpty(lang))
            {
                lang = Thread.CurrentThread.CurrentUICulture.Name;
            }
            // Only a name with a region part is loaded again. An override of 'fr', or a culture
            // name with no dash, skips this step, so the two-letter dictionary is not merged
            // twice.
            if (lang.Contains("-"))
            {
                TryLoadResources(lang);
            }
        }

        /// <summary>
        /// Builds '/Resources/Strings/&lt;name&gt;.xaml' with the name lowercased, so 'en-US'
        /// becomes 'en-us.xaml'. The LoadExternalResources registry flag is read on every call;
        /// when set, it switches to a siteoforigin pack URI, which loads a file beside the
        /// application instead of one compiled into the assembly.
        /// </summary>
        protected void TryLoadResources(string name)
        {
            string resource = string.Format("/Resources/Strings/{0}.xaml", name.ToLower());
            var extResources = RegistryPath.ReadValue<bool>(RegistryPath.UserInterface.LoadExternalResources, false);

            // Load the language specific resurces
            try
            {
                Uri uri = new Uri(resource, UriKind.Relative);

                if (extResources)
                {
                    uri = new Uri("pack://siteoforigin:,,," + resource, UriKind.Absolute);
                }

                // Setting Source loads the dictionary at once, so a missing file throws here. The
                // empty catch then skips that language and leaves the earlier dictionaries in
                // effect.
                var rd = new ResourceDictionary() { Source = uri };
                this.Resources.MergedDictionaries.Add(rd);
            }
            catch
            {
                //ignore
            }
        }

        public static string ExeName 
        { 
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(ExePath);
            }
        }

        /// <summary>
        /// Queries the current process on every call and disposes the Process object afterwards.
        /// Any '.vshost' text is removed, so 'App.vshost.exe' yields 'App.exe'.
        /// </summary>
        public static string ExePath
        { 
            get
            {
                using (System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess())
                {
                    return p.MainModule.FileName.Replace(".vshost", string.Empty);
                }                         
            }
        }

        public static string ExeDirectory 
        { 
            get
            {
                return Path.GetDirectoryName(ExePath);
            }
        }

        public void Activate()
        {
            // Check to see if we're minimized, since there won't be a previous window to switch to if we are.
            if (this.MainWindow.WindowState == WindowState.Minimized)
            {
                this.MainWindow.WindowState = WindowState.Normal;
            }

            // Activate the window
            this.MainWindow.Activate();
        }

        public static void ShowPopupAlertText(string text, MessageBoxImage msgBoxType = MessageBoxImage.Exclamation)
        {
            string title = string.Empty;

            // The title follows msgBoxType: Error gives 'localError', Information gives
            // 'localInformation', and Question or Warning give 'localWarning'. Exclamation has the
            // same enum value as Warning, so the default also gets the warning title. Only None
            // leaves the title empty, and a missing resource gives a null title.
            switch (msgBoxType)
            {
                case MessageBoxImage.Error:
                    title = TryLoadResource<string>("localError");
                    break;

                case MessageBoxImage.Information:
                    title = TryLoadResource<string>("localInformation");
                    break;

                case MessageBoxImage.Question:
                case MessageBoxImage.Warning:
                    title = TryLoadResource<string>("localWarning");
                    break;
            }
            Torritix_MessageBox.Show(title, text, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ShowPopupAlert(string resourceKey, MessageBoxImage msgBoxType = MessageBoxImage.Exclamation)
        {
            string alertText = TryLoadResource<string>(resourceKey);            
            if (!string.IsNullOrEmpty(alertText))
            {
                ShowPopupAlertText(alertText, msgBoxType);
            }
        }

        // Note: Using TryFindResource instead of FindResource which can throw an exception if the resource cannot be found
        public static T TryLoadResource<T>(string resourceId) where T : class
        {
            return App.Current.TryFindResource(resourceId) as T;
        }

        public static T LoadResource<T>(string resourceId)
        {
            // Throws when the key is missing, and the cast throws when the resource is not a T.
            return (T)App.Current.FindResource(resourceId);
        }

        // Note: Converters should typically handle this, but some converters are invoked directly as converters from other converters
        // This is a helper method for simplifying the code used to invoke the converter from within another converter.
        public static R GetConverterValue<R, V>(IValueConverter converter, V value, R resultOnError, object parameter = null)
        {
            // Any exception, whether from Convert or from the cast to R, returns resultOnError.
            // For example, a converter that returns null when R is int fails the unboxing cast and
            // yields resultOnError.
            try
            {
                return (R)converter.Convert(value, typeof(R), parameter, CultureInfo.CurrentUICulture);
            }
            catch (Exception)
            {
                return resultOnError;
            }
        }

        public static R GetConverterValue<TConverter, R, V>(V value, object parameter = null) where TConverter : IValueConverter, new()
        {
            // The parameter is typed object, so it cannot bind to a resultOnError of type R. This
            // call therefore resolves to the overload below, which lets converter exceptions reach
            // the caller.
            return GetConverterValue<R, V>(new TConverter(), value, parameter);
        }

        /// <summary>
        /// Checks only for a null converter; exceptions from Convert or from the cast propagate.
        /// </summary>
        public static R GetConverterValue<R, V>(IValueConverter converter, V value, object parameter = null)
        {
            if (converter == null)
            { 
                throw new ArgumentNullException("converter", "converter cannot be null");
            }

            return (R)converter.Convert(value, typeof(R), parameter, CultureInfo.CurrentUICulture);
        }
    }
}
