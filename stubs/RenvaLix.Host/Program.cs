// Stand-in for the phone: starts the app on the text screen. Commands come from standard input, typed or piped.
using System;

namespace RenvaLix.Host
{
    public static class Program
    {
        public static void Main()
        {
            Phone.Start("Android").Run(Console.In, Console.IsInputRedirected);
        }
    }
}
