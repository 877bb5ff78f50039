namespace AllApps
{
    using System;
    using System.Text;

    static class SysUtils
    {
        /// <summary>
        /// Expands %VARIABLES% of source into destination. Returns false, leaving destination as
        /// it was, when source is null or the result with its terminating null does not fit size.
        /// </summary>
        public static bool ExpandEnvironmentStrings(string source, StringBuilder destination, int size)
        {
            if (source == null)
            {
                return false;
            }

            string expanded = Environment.ExpandEnvironmentVariables(source);
            if (expanded.Length >= size)
            {
                return false;
            }

            destination.Clear();
            destination.Append(expanded);
            return true;
        }
    }
}
