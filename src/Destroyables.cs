/*
 * What a one-shot response removes once it has fired: nothing, the component itself, or its
 * whole GameObject.
 */
public enum Destroyables
{
    None,
    Component,
    GameObject
}
