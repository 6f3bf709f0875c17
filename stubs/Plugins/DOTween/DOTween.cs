// Stands in for the DOTween plug-in (namespace DG.Tweening). The client imports the namespace but
// calls none of it; this class only makes the namespace exist.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
