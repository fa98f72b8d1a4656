// Stand-in for the UnionAssets.FLE event dispatcher: only its event type is named (by src/UnionAssets/FLE/IDispatcher.cs).
namespace UnionAssets.FLE
{
	public class CEvent { }
}
