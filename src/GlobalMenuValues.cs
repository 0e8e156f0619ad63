/*
 * Holds editor menu paths and priorities; the submenu paths build on the base path to give
 * "GNOG/GameObject(s)/" and "GNOG/Widgets/".
 */
using UnityEngine;

public class GlobalMenuValues {

    public const string EDITOR_BASIC_MENU_PATH = "GNOG/";
    public const string EDITOR_GAMEOBJECT_MENU_PATH = EDITOR_BASIC_MENU_PATH + "GameObject(s)/";
    public const string EDITOR_WIDGET_MENU_PATH = EDITOR_BASIC_MENU_PATH + "Widgets/";

    // priorites of first item in submenus

    public const int CONTROL_MENU_START = 100;
    public const int ANIMATION_MENU_START = 200;
    public const int GAMEOBJECT_MENU_START = 400;
    public const int WIDGET_MENU_START = 500;

}
