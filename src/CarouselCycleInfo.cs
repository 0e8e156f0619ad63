/*
 * Payload of EvtCarouselStopsRotating: the carousel position the turn ended on.
 */
public class CarouselCycleInfo
{
    public int position;
}
