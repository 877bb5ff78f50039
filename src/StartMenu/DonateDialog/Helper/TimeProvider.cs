/*
 * Supplies the scheduler's current time as local time from the system clock.
 */
namespace StartMenu.DonateDialog.Helper
{
    using System;

    public class TimeProvider : ITimeProvider
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}
