/*
 * Issues and checks time-stamped tokens. Get serializes the current UTC time and encrypts it with
 * FLibStringTransformer. IsValid reverses both steps and accepts the token if its time is no older
 * than the given number of seconds.
 */
#region Using Directives

using System;
using System.Runtime.CompilerServices;

#endregion

#region Object Model

namespace FuncLib
{
    public static class FLibDateTimeAccessToken
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Get()
        {
            // First we serialize the current date and time then encrypt it.
            string serializedDateTime =
                FLibSerialization.SerializeToString(DateTime.Now.ToUniversalTime());
            var stringTransformer = new FLibStringTransformer();
            return stringTransformer.Encrypt(serializedDateTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValid(string DateTimeAccessToken, int Seconds = 600)
        {
            // Any failure to decrypt, deserialize or cast ends in false rather than an exception.
            try
            {
                var stringTransformer = new FLibStringTransformer();
                // With the default of 600, a token made eleven minutes ago falls before the cutoff
                // and is rejected.
                DateTime cutoffDateTime = DateTime.Now.ToUniversalTime().AddSeconds(Seconds * -1);
                return (DateTime)FLibSerialization.DeserializeFromString(
                    stringTransformer.Decrypt(DateTimeAccessToken), typeof(DateTime)) >= cutoffDateTime;
            }
            catch
            {
                return false;
            }
        }
    }
}

#endregion
