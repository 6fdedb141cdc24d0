/*
 * Holds fixed domain names and a lockout multiplier as get-only properties, plus IsScreenshotMode,
 * a settable flag shared across the process.
 */
using Xamarin.Forms;

namespace RenvaLix.Constants
{
	public static class Constants
	{
	    public static string DomainName1
	    {
            get { return "korvexnet"; }
	    }
        public static string DomainName2
        {
            get { return "korvex"; }
        }

        public static int LockOutMultiplier
        {
            get { return 30000; }
        }

		public static bool IsScreenshotMode { get; set; }
	}
}
