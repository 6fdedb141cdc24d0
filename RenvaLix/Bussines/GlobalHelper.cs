using System;
using System.IO;

namespace RenvaLix.Bussines
{
    public class GlobalHelper
    {
        /// <summary>
        /// Decodes base64 into a new stream positioned at 0. An invalid string throws
        /// FormatException. memStream is disposed, but the returned stream is separate from it.
        /// </summary>
        public static Stream StreamFromBase64String(string input)
        {
            using (var memStream = new MemoryStream())
            {
                var newImageBytes = Convert.FromBase64String(input);

                var bytes = memStream.ToArray();
                return new MemoryStream(newImageBytes);
            }
        }
    }
}
