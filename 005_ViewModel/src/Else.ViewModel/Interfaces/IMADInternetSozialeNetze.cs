/*
 * Defines a Caliburn.Micro screen contract that pairs two nullable yes/no answers with item
 * collections, and adds an activity flag and a document identifier.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System.Collections.Generic;

namespace Else.ViewModel.Interfaces
{
    public interface IMADInternetSozialeNetze : IScreen, IModelContainer, IErgaenzendeAngabenProvider
    {
        /// <summary>
        /// The value is nullable, so null keeps an unanswered state apart from true and false.
        /// </summary>
        bool? EigeneInternetSeiten { get; set; }
        
        /// <summary>
        /// These collections are get-only, so callers change the items inside them rather than
        /// replacing them. The Bp and Mbp variants share the same three type arguments.
        /// </summary>
        ViewModelItemCollection<InternetPraesenzViewItem, Model.Items.InternetPraesenzItem, List<Model.Items.InternetPraesenzItem>> InternetpraesenzenBp { get; }
        ViewModelItemCollection<InternetPraesenzViewItem, Model.Items.InternetPraesenzItem, List<Model.Items.InternetPraesenzItem>> InternetpraesenzenMbp { get; }

        bool? MitgliedschaftSozialeNetze { get; set; }
        
        ViewModelItemCollection<SozialesNetzwerkViewItem, Model.Items.SozialesNetzwerkItem, List<Model.Items.SozialesNetzwerkItem>> SozialeNetzeBp { get; }
        ViewModelItemCollection<SozialesNetzwerkViewItem, Model.Items.SozialesNetzwerkItem, List<Model.Items.SozialesNetzwerkItem>> SozialeNetzeMbp { get; }

        bool IstAktiv { get; }

        string DocumentId { get; set; }
    }
}
