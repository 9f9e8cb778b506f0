namespace Else.Model.Types
{
	/// <summary>
	/// Identify the media used for creating the photo.
	/// </summary>
	public enum PhotoKind
	{
		/// <summary>
		/// Undefined maps to PZDId -1, so NoPhoto has id 0, not Undefined.
		/// </summary>
		[PZDId(-1)]
		Undefined,

		/// <summary>
		/// No photo.
		/// </summary>
		[PZDId(0)]
		NoPhoto,

		/// <summary>
		/// Physical photo.
		/// </summary>
		[PZDId(1)]
		PhysicalPhoto,

		/// <summary>
		/// Electronical photo.
		/// </summary>
		[PZDId(2)]
		ElectronicalPhoto
	}
}
