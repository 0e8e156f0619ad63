// Stand-in for SmartLocalization's LanguageCode (a stand-in, not the library). The game aliases it as
// GnogLanguages in one file and compares it with a value of the game's own GnogLanguages enum; that enum lives in
// the game's assembly, so the conversion takes any enum and keeps the value's name.
using System;

namespace SmartLocalization
{
    public struct LanguageCode
    {
        private readonly string name;

        private LanguageCode(string name)
        {
            this.name = name;
        }

        public static readonly LanguageCode Japanese = new LanguageCode("Japanese");

        public static implicit operator LanguageCode(Enum language)
        {
            return new LanguageCode(null == language ? null : language.ToString());
        }

        public static bool operator ==(LanguageCode a, LanguageCode b)
        {
            return a.name == b.name;
        }

        public static bool operator !=(LanguageCode a, LanguageCode b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is LanguageCode && this == (LanguageCode)obj;
        }

        public override int GetHashCode()
        {
            return null == name ? 0 : name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
