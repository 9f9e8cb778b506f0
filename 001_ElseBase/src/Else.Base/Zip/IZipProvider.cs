namespace Else.Base.Zip
{
	/// <summary>
	/// provider for zip
	/// </summary>
	public interface IZipProvider
	{

		/// <summary>
		/// Zip
		/// </summary>
		IZip GetZip();
	}
}
