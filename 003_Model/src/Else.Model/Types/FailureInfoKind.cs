/*
 * Failure kinds, named by check area (residence gaps, supplementary details, checks of those
 * details) and by person variant (BP, MAD, MbP).
 */
namespace Else.Model.Types
{
	public enum FailureInfoKind
	{
		/// <summary>
		/// Undefined is value 0, so default(FailureInfoKind) yields it.
		/// </summary>
		Undefined,
		WohnsitzlueckenBP,
		ErgaenzendeAngabenBP,
		ErgaenzendeAngabenPruefenBP,
		WohnsitzlueckenMADBirth,
		WohnsitzlueckenMAD_1_2,
		ErgaenzendeAngabenMAD_1_2,
		ErgaenzendeAngabenPruefenMAD_1_2,
		WohnsitzlueckenMAD_1_3,
		ErgaenzendeAngabenMAD_1_3,
		ErgaenzendeAngabenPruefenMAD_1_3,
		ErgaenzendeAngabenPruefenMAD_1_2_3,
		WohnsitzlueckenMbP,
		WohnsitzlueckenMbP_2_2,
		WohnsitzlueckenMbP_2_3,
		ErgaenzendeAngabenMbP,
		ErgaenzendeAngabenMbP_2_2,
		ErgaenzendeAngabenMbP_2_3,
		ErgaenzendeAngabenPruefenMbP
	}
}
