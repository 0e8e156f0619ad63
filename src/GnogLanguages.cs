/*
 * The languages the game offers. A value's name is what the settings save, and GnogLocalisation
 * maps each to a localisation code; Unknown is for anything else.
 */
public enum GnogLanguages
{
    Arabic,
    ChineseSimplified,
    ChineseTraditional,
    English,
    Danish,
    Dutch,
    Finnish,
    French,
    FrenchCanadian,
    German,
    Italian,
    Japanese,
    Korean,
    Norwegian,
    Polish,
    PortugueseBrazil,
    PortugueseEuro,
    Russian,
    Spanish,
    SpanishLatinAmerica,
    Swedish,
    Turkish,
    Unknown
}
