/*
 * Copies a stream's entire contents, from its start, into one byte array.
 */
using System;
using System.IO;

namespace ObmeVo.Mobile.SettingService
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            stream.Position = 0;
            byte[] buffer = new byte[stream.Length];
            // Read may return fewer bytes than asked, so reads repeat at the offset already
            // copied.
            for (int totalBytesCopied = 0; totalBytesCopied < stream.Length;)
                totalBytesCopied += stream.Read(buffer, totalBytesCopied, Convert.ToInt32(stream.Length) - totalBytesCopied);
            return buffer;
        }
    }
}
