/*
 * Lights sequencer pads in time with the music. Start registers the Note1 to Note6 events, and
 * each one calls HitBeat with its beat number. HitBeat chooses an ordering table according to
 * which wire interpolator is above 0.9, then triggers two pads taken from that table.
 */
using UnityEngine;

public class SynthSequencer : MonoBehaviour
{
    public SynthSequencerButtonResponse[] sequencerButtons;
    int activeWires = 1;
    public int[] seqOrdering1, seqOrdering2, seqOrdering3;
    public Interpolator onWires1, onWires2, onWires3;

    void MsgNote1(params object[] args) { HitBeat(1); }
    void MsgNote2(params object[] args) { HitBeat(2); }
    void MsgNote3(params object[] args) { HitBeat(3); }
    void MsgNote4(params object[] args) { HitBeat(4); }
    void MsgNote5(params object[] args) { HitBeat(5); }
    void MsgNote6(params object[] args) { HitBeat(6); }

    void CheckActiveWires()
    {
        // The wires are checked in order, so wire 1 wins when several are on. If none is above
        // 0.9, activeWires keeps its previous value, which is 1 at start.
        if (0.9f < onWires1.Value)
        {
            activeWires = 1;
        }
        else if (0.9f < onWires2.Value)
        {
            activeWires = 2;
        }
        else if (0.9f < onWires3.Value)
        {
            activeWires = 3;
        }
    }

    void HitBeat(int beat)
    {
        CheckActiveWires();
        int nextButton = 0;
        int otherButton = 0;
        switch (activeWires)
        {
            case 1:
                // Each table holds at least 12 one-based pad numbers: entries 0 to 5 give the
                // first pad for each beat, and entries 6 to 11 give the second. For example, beat
                // 2 reads entries 1 and 7, and a stored 4 becomes index 3.
                nextButton = seqOrdering1[beat - 1] - 1;
                otherButton = seqOrdering1[(beat - 1) + 6] - 1;
                break;
            case 2:
                nextButton = seqOrdering2[beat - 1] - 1;
                otherButton = seqOrdering2[(beat - 1) + 6] - 1;
                break;
            case 3:
                nextButton = seqOrdering3[beat - 1] - 1;
                otherButton = seqOrdering3[(beat - 1) + 6] - 1;
                break;
            default:
                break;
        }
        // Both pads are always told to respond; each one decides for itself whether to play.
        sequencerButtons[nextButton].DoResponse();
        sequencerButtons[otherButton].DoResponse();
    }

    // Use this for initialization
    void Start()
    {
        EventManager.Register("Note1", this.MsgNote1);
        EventManager.Register("Note2", this.MsgNote2);
        EventManager.Register("Note3", this.MsgNote3);
        EventManager.Register("Note4", this.MsgNote4);
        EventManager.Register("Note5", this.MsgNote5);
        EventManager.Register("Note6", this.MsgNote6);
    }
}
