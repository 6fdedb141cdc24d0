using System;
using System.IO;

namespace RenvaLix.Bussines
{
    public class GlobalHelper
    {
        /// <summary>
        /// Decodes base64 into a new stream positioned at 0. An invalid string throws
        /// FormatException.
        /// </summary>
        public static Stream StreamFromBase64String(string input)
        {
            var newImageBytes = Convert.FromBase64String(input);

            return new MemoryStream(newImageBytes);
        }
    }
}
