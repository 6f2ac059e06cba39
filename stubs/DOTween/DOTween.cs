// Stand-in for DOTween (namespace DG.Tweening). The files import the namespace (using DG.Tweening;) but call nothing from
// it, so the stand-in holds no tween API: only this internal type, which makes the namespace exist for those using lines.
namespace DG.Tweening
{
    internal static class NamespaceAnchor
    {
    }
}
