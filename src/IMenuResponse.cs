/*
 * A menu item's own response to being confirmed; menus call PressButton on it instead of their
 * built-in handling for that item.
 */
public interface IMenuResponse
{
    void PressButton();
}
