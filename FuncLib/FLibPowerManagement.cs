using System.Runtime.InteropServices;

namespace FuncLib
{
    /// <summary>
    /// Contains the PowerManagement Functions class.
    /// </summary>
    public sealed class FLibPowerManagement
    {
        #region Datavariables
        private readonly FLibProvider m_flibProvider;
        #endregion
        /// <summary>
        /// Returns before the workstation is actually locked.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LockWorkStation")]
        public static extern void LockWorkStation();

        /// <summary>
        /// Returns zero on failure and nonzero on success; the shutdown continues after the call
        /// returns.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ExitWindowsEx")]
        public static extern int ExitWindowsEx(int uFlags, int dwReason);

        #region Methods
        /// <summary>
        /// Creates new instance of the FLibModulePowerManagement class.
        /// </summary>
        public FLibPowerManagement(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }
        #endregion
    }
}
