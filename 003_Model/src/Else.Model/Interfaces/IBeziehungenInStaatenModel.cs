/*
 * Defines ties to certain states: residences abroad for the Bp and the MbP, travel with a list of
 * trips, relatives, and other ties. Each tie has its own remark and follow-up flag.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IBeziehungenInStaatenModel : IModel, ICopyProperties
    {
        #region Properties
        /// <summary>
        /// Both residence models are get-only, so callers change their contents, not the
        /// references.
        /// </summary>
        IWohnsitzAuslandModel WohnsitzeBP { get; }
        IWohnsitzAuslandModel WohnsitzeMbP { get; }
        /// <summary>
        /// A read-only flag that callers can check before using the MbP residences.
        /// </summary>
        bool CanHaveWohnsitzeMbPInStaaten { get; }

        bool? ReisenInStaaten { get; set; }
        List<ReiseItem> Reisen { get; set; }

        bool? AngehoerigeInStaaten { get; set; }
        string BemerkungZuAngehoerigen { get; set; }
        bool BemerkungZuAngehoerigenNachbearbeitungErforderlich { get; set; }

        bool? SonstigeBeziehungenZuStaaten { get; set; }
        string BemerkungZuSonstigeBeziehungen { get; set; }
        bool BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich { get; set; }

        #endregion

        #region Methods


        #endregion
    }
}
