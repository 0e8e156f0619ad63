/*
 * Kind of a widget, matching the collider tags: "Interactive" widgets can be grabbed,
 * "Decorative" ones cannot.
 */
public enum WidgetType
{
    Interactive,
    Decorative
}
