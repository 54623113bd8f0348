using System;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
   using System.Linq.Expressions;
   using Torritix.Command.vProOutOfBand.Core.Settings;

   /// <summary>
   /// ViewModel for the GUI to handle Kvm Setup.
   /// </summary>
   public class KvmSetupViewModel : SettingPageViewModel
   {
      private Int32 _userConsentTimeout;
      private Int32 _userConsentTimeoutMinimum;
      private Int32 _userConsentTimeoutMaximum;
      private Int32 _userSessionTimeout;
      private Int32 _userSessionTimeoutMinimum;
      private Int32 _userSessionTimeoutMaximum;

      /// <summary>
      /// Defalt conctructor that initializes the item.
      /// </summary>
      public KvmSetupViewModel()
      {
         Initialize();
      }

      /// <summary>
      /// Initialize the KVM setup item with the core values using the Setup Core.
      /// </summary>
      public override void Initialize()
      {
         // A new core object is used on each call, so the values are re-read from the core every
         // time.
         Core.Settings.KvmSetup setupCore = new Core.Settings.KvmSetup();

         KvmSettingsCore setupProperty = setupCore.Initialize();

         // The minimum and maximum are assigned before the value, so anything bound to the range
         // sees the new range first.
         UserConsentTimeoutMinimum = setupCore.UserConsentTimeoutMinimum;
         UserConsentTimeoutMaximum = setupCore.UserConsentTimeoutMaximum;
         // The value is not clamped to the range here or in its setter.
         UserConsentTimeout = setupProperty.UserConsentTimeOut;

         UserSessionTimeoutMinimum = setupCore.SessionTimeoutMinimum;
         UserSessionTimeoutMaximum = setupCore.SessionTimeoutMaximum;
         UserSessionTimeout = setupProperty.SessionTimeOut;
      }

      /// <summary>
      /// Get if there are any errors that are present in the setup items.
      /// </summary>
      public override bool HasErrors
      {
         // Because this always returns false, out-of-range timeouts reach Save without being
         // checked.
         get
         {
            // At this time this class has no data items that require validation.
            return false;
         }
      }

      /// <summary>
      /// Value for the user agreement timeout.
      /// </summary>
      public Int32 UserConsentTimeout
      {
         get { return _userConsentTimeout; }
         // Any Int32 is accepted, and change notification fires even when the value is unchanged.
         set
         {
            _userConsentTimeout = value;
            RaisePropertyChanged(() => UserConsentTimeout);
         }
      }

      /// <summary>
      /// Min setting for UserConsentTimeout
      /// </summary>
      public Int32 UserConsentTimeoutMinimum
      {
         get { return _userConsentTimeoutMinimum; }
         private set
         {
            _userConsentTimeoutMinimum = value;
            RaisePropertyChanged(() => UserConsentTimeoutMinimum);
         }
      }

      /// <summary>
      /// Max setting for UserConsentTimeout
      /// </summary>
      public Int32 UserConsentTimeoutMaximum
      {
         get { return _userConsentTimeoutMaximum; }
         private set
         {
            _userConsentTimeoutMaximum = value;
            RaisePropertyChanged(() => UserConsentTimeoutMaximum);
         }
      }

      /// <summary>
      /// Value for the user session timeout.
      /// </summary>
      public Int32 UserSessionTimeout
      {
         get { return _userSessionTimeout; }
         set
         {
            _userSessionTimeout = value;
            RaisePropertyChanged(() => UserSessionTimeout);
         }
      }

      /// <summary>
      /// Min setting for UserSessionTimeout oject.
      /// </summary>
      public int UserSessionTimeoutMinimum
      {
         get { return _userSessionTimeoutMinimum; }
         private set
         {
            _userSessionTimeoutMinimum = value;
            RaisePropertyChanged(() => UserSessionTimeoutMinimum);
         }
      }

      /// <summary>
      /// Max setting for UserSessionTimeout
      /// </summary>
      public int UserSessionTimeoutMaximum
      {
         get { return _userSessionTimeoutMaximum; }
         private set
         {
            _userSessionTimeoutMaximum = value;
            RaisePropertyChanged(() => UserSessionTimeoutMaximum);
         }
      }

      /// <summary>
      /// Save the setting values using the core.
      /// </summary>
      public override void Save()
      {
         Core.Settings.KvmSetup setupCore = new Core.Settings.KvmSetup();

         // The current settings are re-read first so that only the two timeouts change and every
         // other field keeps its stored value.
         KvmSettingsCore setup = setupCore.Initialize();

         setup.UserConsentTimeOut = UserConsentTimeout;
         setup.SessionTimeOut = UserSessionTimeout;

         // The core reports failure as false, which is turned into an exception so callers cannot
         // overlook it.
         if (!setupCore.Save(setup))
         {
            throw new ApplicationException("KVM Setup save setting values failed.");
         }
      }
   }
}
