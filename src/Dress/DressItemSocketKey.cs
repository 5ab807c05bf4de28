/*
 * Dress item sockets as bit flags, so values can combine.
 */
namespace JaltaRen.Dress
{
	[System.Flags]
	public enum DressItemSocketKey
	{
		Head = 1 << 0,
		Eyes = 1 << 1,
		Face = 1 << 2,
		Body = 1 << 3,
	}
}
