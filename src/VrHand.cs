/*
 * Which hand a VR wand is held in; Unknown until the wand's hand is assigned.
 */
public enum VrHand
{
    Unknown,
    Left,
    Right
}
