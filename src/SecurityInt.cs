/// <summary>
/// An int kept in memory masked, so that a memory scanner does not find the plain value.
/// </summary>
public class SecurityInt
{
	private readonly int _mask = System.Guid.NewGuid().GetHashCode();
	private int _masked;

	public SecurityInt()
	{
		SetValue(0);
	}

	public int GetValue()
	{
		return _masked ^ _mask;
	}

	public void SetValue(int value)
	{
		_masked = value ^ _mask;
	}
}
