/*
 * Which side of a flipping head something applies to: the side facing the camera, the side
 * facing the background, or either.
 */
public enum FacingDirection
{
    Front,
    Back,
    Both
}
