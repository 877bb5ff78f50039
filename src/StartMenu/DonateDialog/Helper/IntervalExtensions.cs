namespace StartMenu.DonateDialog.Helper
{
    using System.Windows;

    static class IntervalExtensions
    {
        /// <summary>
        /// check if number is in interval (start, end)
        /// </summary>
        public static bool IsInInterval(this int number, int start, int end)
        {
            // Both bounds are exclusive: 3.IsInInterval(3, 7) is false, 4.IsInInterval(3, 7) is
            // true.
            bool result = (number > start) && (number < end);
            return result;
        }
    }
}
