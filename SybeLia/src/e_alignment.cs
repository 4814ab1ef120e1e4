namespace SybeLia
{
	/// <summary>
	/// Alignment of the control's div and of the watermark link. Default writes no align attribute.
	/// </summary>
	public enum e_alignment
	{
		Default,
		Left,
		Center,
		Right
	}
}
