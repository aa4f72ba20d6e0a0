/*
 * Pairs an on/off copy choice with its display text. Comparison uses the flag alone, so two
 * instances with different text are equal.
 */
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter.Model
{
    public class CopyBehavior
    {
        private bool m_value;
        private string m_text;

        public bool Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_value = value;
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_text;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => m_text = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CopyBehavior(bool value, string text)
        {
            Value = value;
            Text = text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool Equals(CopyBehavior other)
        {
            // Text is ignored: (true, "a") equals (true, "b").
            return Value == other.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived instance never equals a base one,
            // even with the same Value.
            return obj.GetType() == GetType() && Equals((CopyBehavior)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Hashes only Value, matching Equals, so equal instances share a hash.
            return Value.GetHashCode();
        }
    }
}
