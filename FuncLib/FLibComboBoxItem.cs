/*
 * Pairs a display string with a payload object of any type; ToString returns only the text, so a
 * list control that renders items through ToString shows the text while the Tag travels with the
 * item.
 */
using System.Runtime.CompilerServices;

namespace FuncLib
{
    internal class FLibComboBoxItem
    {
        private string m_text;
        private object m_tag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibComboBoxItem(string Text, object Tag)
        {
            // Text and Tag are stored as given, and null is accepted for either; ToString then
            // returns null when Text is null.
            m_text = Text;
            this.Tag = Tag;
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_text = value; }
        }

        public object Tag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_tag; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_tag = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return m_text;
        }
    }
}
