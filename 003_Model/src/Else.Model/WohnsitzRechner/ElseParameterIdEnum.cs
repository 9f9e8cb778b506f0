/*
 * Parameter keys; each member except Undefined carries a ParameterScope attribute giving its scope
 * and an IsSealed flag.
 */
namespace Else.Model.WohnsitzRechner
{
	public enum ElseParameterId
	{
		/// <summary>
		/// Undefined carries no ParameterScope attribute.
		/// </summary>
		Undefined,

		[ParameterScope(ParamScope.WohnsitzBereich, IsSealed = true)]
		WohnsitzErfassungsText,

		[ParameterScope(ParamScope.WohnsitzBereich, IsSealed = true)]
		ErlaubteWohnsitzLueckenLaenge,

		[ParameterScope(ParamScope.WohnsitzBereich, IsSealed = true)]
		StartErfassung,

		/// <summary>
		/// Only this member and NichtSpeichernBisMonate have IsSealed set to false.
		/// </summary>
		[ParameterScope(ParamScope.WohnsitzBereich, IsSealed = false)]
		StartSpeichernNetto,

		[ParameterScope(ParamScope.WohnsitzBereichAngaben, IsSealed = false)]
		NichtSpeichernBisMonate,

		[ParameterScope(ParamScope.WohnsitzBereich, IsSealed = true)]
		StartNormaleWohnsitze,

		[ParameterScope(ParamScope.AusbildungsAngabe, IsSealed = true)]
		AusbildungErfassungsText,

		[ParameterScope(ParamScope.AusbildungsAngabe, IsSealed = true)]
		ErlaubteAusbildungsLueckenLaenge
	};
}
