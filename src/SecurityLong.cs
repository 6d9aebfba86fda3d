/// <summary>
/// A long kept in memory masked, so that a memory scanner does not find the plain value.
/// </summary>
public class SecurityLong
{
	private readonly long _mask = (long)System.Guid.NewGuid().GetHashCode() << 32 ^ System.Guid.NewGuid().GetHashCode();
	private long _masked;

	public SecurityLong()
	{
		SetValue(0);
	}

	public long GetValue()
	{
		return _masked ^ _mask;
	}

	public void SetValue(long value)
	{
		_masked = value ^ _mask;
	}
}
