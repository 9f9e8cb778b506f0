/*
 * Defines string key constants for states and for BwStatus codes, plus two static predicates that
 * classify a BwStatus key by exact string equality against those constants.
 */
using Else.Base.MasterData;

namespace Else.Model.MasterData
{
  public class Keys
  {
    public const string Staat_Deutschland = "DEU";
    public const string Staat_DDR = "DDR";

    #region Kodierung BwStatus
    public const string BwStatus_Beamter = "1";
    public const string BwStatus_Beschaeftigter = "2";
    public const string BwStatus_GWDL = "3";
    public const string BwStatus_Soldat = "4";
    public const string BwStatus_Unbekannt = "5";
    public const string BwStatus_Wehruebender = "6";
    public const string BwStatus_Reservist = "7";
    public const string BwStatus_FWDL = "8";
    public const string BwStatus_MAD = "9";
    public const string BwStatus_Zivilist = "10";
    public const string BwStatus_Sonstige = "11";
    public const string BwStatus_Richter = "12";

    /// <summary>
    /// Returns true only for the GWDL, Soldat, Wehruebender, Reservist and FWDL keys ("3", "4",
    /// "6", "7", "8"); null or any other string, such as "04" or "1", gives false.
    /// </summary>
    public static bool IstSoldat(string key)
    {
      return (key != null) &&
        (
          (key == BwStatus_GWDL) ||
          (key == BwStatus_Soldat) ||
          (key == BwStatus_Wehruebender) ||
          (key == BwStatus_Reservist) ||
          (key == BwStatus_FWDL)
        );
    }

    /// <summary>
    /// Returns true for Beamter, GWDL, Soldat, Reservist, FWDL and Richter; unlike IstSoldat it
    /// leaves out Wehruebender and includes Beamter and Richter, so the two sets differ.
    /// </summary>
    public static bool ErfordertDienstgrad(string key)
    {
      return (key != null) &&
        (
          (key == BwStatus_Beamter) ||
          (key == BwStatus_GWDL) ||
          (key == BwStatus_Soldat) ||
          (key == BwStatus_Reservist) ||
          (key == BwStatus_FWDL) ||
          (key == BwStatus_Richter)
        );
    }
    #endregion

  }
}
