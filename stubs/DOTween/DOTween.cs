// Stand-in for DOTween (a stand-in, not the library). The game only imports the namespace DG.Tweening and calls
// nothing in it, so it holds one empty type.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
