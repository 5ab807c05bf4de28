namespace JaltaRen.Dress
{
	/// <summary>
	/// Even values put the prop behind the suit (+z), odd ones in front (-z).
	/// </summary>
	public enum BodysuitPropPlacement
	{
		Behind = 0,
		InFront = 1,
	}
}
