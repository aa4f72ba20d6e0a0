/*
 * Holds a header text, an icon and an arbitrary tag for one entry of an import view, with no
 * change notification.
 */
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter.Model
{
    public class ImportViewItem
    {
        private string m_header;
        private object m_icon;
        private object m_tag;

        public string Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_header;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_header = value;
        }

        /// <summary>
        /// Typed as object, so any kind of icon value can be stored; no check is made.
        /// </summary>
        public object Icon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_icon;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_icon = value;
        }

        public object Tag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_tag;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_tag = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportViewItem(string header, object icon, object tag)
        {
            Header = header;
            Icon = icon;
            Tag = tag;
        }

        /// <summary>
        /// Leaves header, icon and tag null so they can be set later through the public setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportViewItem()
        { }


    }
}
