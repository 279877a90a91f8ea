using System;

/// <summary>
/// A screen size the game supports. GameManager lists them, and ValidResolutionList keeps the
/// system resolutions that match one.
/// </summary>
[Serializable]
public class ResolutionOption
{
    public int Width;
    public int Height;
}
