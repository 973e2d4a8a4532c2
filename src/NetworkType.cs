namespace ADXAddIn8x8
{
	/// <summary>
	/// Which environment of the zaltatro network to use
	/// </summary>
	public enum NetworkType
	{
		/// <summary>
		/// The value names the environment of the phone network to connect to. Reordering these
		/// members changes their numeric values.
		/// </summary>
		Production,
		Pilot,
		Lab
	}
}
