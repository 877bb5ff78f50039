/*
 * Decides whether the donation prompt is due from the install time, the last prompt time and a
 * stored state, all read through IRegisterProvider, and invokes DisplayDialogAction if so. The
 * prompt is offered once in each window of whole days after install: (3,7), (7,14), (14,30) and
 * above 30, bounds excluded. A donate click limits prompts to the after-30-days window, and a
 * second click stops them.
 */
namespace StartMenu.DonateDialog.Helper
{
    using System;
    using System.Windows;
    using Microsoft.Win32;

    public class DonateScheduler
    {
        private ITimeProvider _timeProvider;
        private IRegisterProvider _registerProvider;
        public IRegisterProvider RegisterProvider
        {
            get { return this._registerProvider; }
        }

        public Action DisplayDialogAction { get; set; }

        public DonateScheduler(ITimeProvider timeProvider, IRegisterProvider registerProvider)
        {
            if (timeProvider == null) throw new ArgumentNullException("timeProvider");
            if (registerProvider == null) throw new ArgumentNullException("registerProvider");

            this._timeProvider = timeProvider;
            this._registerProvider = registerProvider;
        }

        public void DisplayDonateDialog()
        {
            DateTime now = this._timeProvider.Now;
            if (this.IsTimeToDisplayDonateDialog(now))
            {
                // Recorded before the action runs, so the same window does not fire again on a
                // later call.
                this._registerProvider.SetLastDisplayDonateTime(now);
                Action action = this.DisplayDialogAction;
                if (action != null) action();
            }
        }

        /// <summary>
        /// Default or Undefined becomes DisplayAfter30Days, DisplayAfter30Days becomes
        /// DoNotDisplay, and any other state is left as is.
        /// </summary>
        public void DonateClickFromDonateDialog()
        {
            EDonateDialog donateEnableValue = this._registerProvider.GetDonateRequiredEx();
            switch (donateEnableValue)
            {
                case EDonateDialog.Default:
                case EDonateDialog.Undefined:
                    _registerProvider.SetDonateRequiredEx(EDonateDialog.DisplayAfter30Days);
                    break;

                case EDonateDialog.DisplayAfter30Days:
                    _registerProvider.SetDonateRequiredEx(EDonateDialog.DoNotDisplay);
                    break;

                default:
                    break;
            }
        }


        private bool IsTimeToDisplayDonateDialog(DateTime now)
        {
            bool result = this._registerProvider.CanWriteToRegister();

            if (!result)
            {
                return false;
            }

            DateTime installationTime = this._registerProvider.GetInstallationTime();
            DateTime lastDisplayDonateTime = this._registerProvider.GetLastDisplayDonateTime();
            EDonateDialog donateEnableValue = this._registerProvider.GetDonateRequiredEx();

            int days;
            // An install time equal to or later than now means no prompt.
            if (now.Subtract(installationTime).Ticks > 0)
            {
                days = now.Subtract(installationTime).Days;
                // Example: installed on day 0 and checked on day 5 with no earlier prompt, 5 lies
                // in (3,7) and the last display is before day 3, so it returns true. After that,
                // nothing fires until day 8. Days counts whole days, so exactly 3, 7, 14 or 30
                // never match.
                if (days.IsInInterval(3, 7) && lastDisplayDonateTime < installationTime.AddDays(3)
                    && donateEnableValue == EDonateDialog.Default)
                {
                    return true;
                }
                else if (days.IsInInterval(7, 14) && lastDisplayDonateTime < installationTime.AddDays(7)
                    && donateEnableValue == EDonateDialog.Default)
                {
                    return true;
                }
                else if (days.IsInInterval(14, 30) && lastDisplayDonateTime < installationTime.AddDays(14)
                    && donateEnableValue == EDonateDialog.Default)
                {
                    return true;
                }
                else if (days > 30 && lastDisplayDonateTime < installationTime.AddDays(30))
                {
                    if (donateEnableValue == EDonateDialog.Default
                        || donateEnableValue == EDonateDialog.DisplayAfter30Days)
                    {
                        return true;
                    }
                }

            }

            return false;
        }
    }
}
