/*
 * Records one log entry with its message, its level and the local time it was created. All three
 * are fixed at construction because every setter is private.
 */
using System;
using System.Globalization;
using FuncLib;
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter.Model
{
    public class LogMessage
    {
        private string m_message;
        private string m_time;
        private FLibErrorLevels m_level;

        public string Message
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_message;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => m_message = value;
        }

        public string Time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_time;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => m_time = value;
        }
        public FLibErrorLevels Level
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_level;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => m_level = value;
        }
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogMessage(string message, FLibErrorLevels level)
        {
            Message = message;
            // The time is stored as text in the current culture's format, so its form depends on
            // the machine's regional settings and is taken only once.
            Time = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            Level = level;
        }

    }
}
