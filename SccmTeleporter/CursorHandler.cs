using System;
using System.Windows.Input;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Shows the wait cursor until it is disposed: <c>using (new CursorHandler()) { ... }</c>.
    /// </summary>
    public sealed class CursorHandler : IDisposable
    {
        private readonly Cursor m_previousCursor;

        public CursorHandler()
        {
            // The previous override is kept so that nested handlers restore the outer cursor
            // instead of clearing it.
            m_previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = m_previousCursor;
        }
    }
}
