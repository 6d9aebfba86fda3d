using System;

/// <summary>
/// The screen resolution the player chose.
/// </summary>
[Serializable]
public class SavedResolution
{
	public int width;
	public int height;

	public SavedResolution(int width, int height)
	{
		this.width = width;
		this.height = height;
	}
}
