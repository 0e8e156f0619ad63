/*
 * Every scene the game can be in: start-up, logos, title screens, intro, level selects, the
 * levels and their AR variants. Gnog.Utility.GameLevelToLevelName maps values to scene names.
 * None is the reset value; NotSet and eNone are older names for it, and TitleScreen for
 * TitleScreenBasic.
 */
public enum GameLevel
{
    None,
    NotSet = None,
    eNone = None,
    Overgnoggin,
    VrStaging,
    CompanyLogos,
    TitleScreenBasic,
    TitleScreen = TitleScreenBasic,
    TitleScreenMobile,
    IntroCharacter,
    IntroCharacterMobile,
    LevelSelectCarousel,
    LevelSelectWaiting,
    NightBedroom,
    WaterSub,
    WaterCoin,
    WaterWhale,
    Synth,
    Elevator,
    ForestLog,
    ForestCabin,
    Candy,
    Shuttle,
    Science,
    DemoThanks,
    ArLvlSelCarousel,
    ArBedroom,
    ArSynth,
    ArFlowr
}
