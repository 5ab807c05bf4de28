/*
 * Season themes used as keys in MeshTheme entries.
 */
namespace JaltaRen.Dress
{
	public enum Seasons
	{
		Normal,
		Halloween,
		Easter,
		Holiday,
	}
}
