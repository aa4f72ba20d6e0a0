using System.Collections.Generic;
using System.Globalization;

namespace weldeDor.sccmTeleporter.Model.Translation
{
    /// <summary>
    /// A language of the program's texts.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The languages the user can pick (they set the culture the program shows dates and numbers in).
        /// </summary>
        public static readonly IReadOnlyList<Language> Languages = new[] { new Language(CultureInfo.GetCultureInfo("en")), new Language(CultureInfo.GetCultureInfo("de")) };

        public CultureInfo Culture { get; }

        public string Name => Culture.NativeName;

        public Language(CultureInfo culture)
        {
            Culture = culture;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
