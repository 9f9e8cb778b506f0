namespace Else.Base.Validation
{
	/// <summary>
	/// info on node which is validation related
	/// </summary>
	public interface IValidationNode
	{
		/// <summary>
		/// ID of node, e.g. sParaIGZ
		/// </summary>
		string NodeId { get; }

		/// <summary>
		/// text, e.g. in model
		/// </summary>
		string Text { get; }
	}
}
