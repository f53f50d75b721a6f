/// <summary>
/// One knife's saved state (level, auto flip, idle X) and the values that follow from its id and
/// level. Level 0 means not bought yet.
/// </summary>
public class KnifeData
{
	public int Id;

	public int Level;

	public double Damage;

	public double UpgradeValue;

	public double BuyValue;

	// 0 means manual; any other value means auto flip.
	public int IsAutoFlip;

	public double AutoFlipValue;

	public float IdleXPosition;
}
