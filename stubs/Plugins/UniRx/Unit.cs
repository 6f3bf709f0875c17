// Stands in for the UniRx plug-in. The client imports the namespace but calls none of it; this type
// only makes the namespace exist.
namespace UniRx
{
	/// <summary>The value of a stream that carries no data.</summary>
	public struct Unit
	{
	}
}
