/*
 * Payload of the level-complete message: time is how long the ending fade lasts, in seconds.
 */
public class EndParams
{
    public float time;
}
