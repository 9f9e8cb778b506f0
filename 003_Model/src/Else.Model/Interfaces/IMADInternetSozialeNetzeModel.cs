/*
 * Defines the internet section: two nullable answers, one on own web pages and one on social
 * network membership. Each answer has separate settable lists for the Bp and the Mbp.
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
    public interface IMADInternetSozialeNetzeModel : IModel, ICopyProperties
    {
        #region Properties

        bool? EigeneInternetSeiten { get; set; }
        List<InternetPraesenzItem> InternetpraesenzenBp { get; set; }
        List<InternetPraesenzItem> InternetpraesenzenMbp { get; set; }
        bool? MitgliedschaftSozialeNetze { get; set; }
        List<SozialesNetzwerkItem> SozialeNetzeBp { get; set; }
        List<SozialesNetzwerkItem> SozialeNetzeMbp { get; set; }

        #endregion
    }
}
