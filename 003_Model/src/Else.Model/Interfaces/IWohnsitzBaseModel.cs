/*
 * Read-only contract telling whether the residences belong to the partner.
 */
using Else.Base.Model;

namespace Else.Model.Interfaces
{
	public interface IWohnsitzBaseModel : IModel, ICopyProperties
	{
		bool IstLebenspartnerWohnsitz { get; }
	}
}
