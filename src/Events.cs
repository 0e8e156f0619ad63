/*
 * Names of the game's global events. A value's ToString() is the EventManager event name;
 * Gnog.Utility.AddSendMessageComponent maps EvtX to the message MsgX on an object.
 */
public enum Events
{
    EvtControlsEnabled,
    EvtControlsDisabled,
    EvtCursorSpawned,
    EvtCursorDestroyed,
    EvtHoverWidget,
    EvtUnhoverWidget,
    EvtGrabbedWidget,
    EvtReleasedWidget,
    EvtTap,
    EvtPause,
    EvtUnpause,
    EvtGnogLevelActivated,
    EvtGnogLevelStarts,
    EvtGnogLevelComplete,
    EvtLevelReachedEndState,
    EvtLevelEarlyOutroFade,
    EvtLevelCanBeDestroyed,
    EvtGnogStartFlip,
    EvtGnogStopFlip,
    EvtGnogArrivesFace,
    EvtGnogArrivesBack,
    EvtLvlSelCarouselStartsRotating,
    EvtCarouselStopsRotating,
    EvtChangeLanguage,
    EvtSetControllerVibration,
    EvtVrEnabled,
    EvtVrDisabled,
    EvtResetVrPos,
    EvtPump1
}
