/*
 * Declares a Caliburn.Micro screen contract with one collection of
 * NachrichtendienstKontaktViewItem entries, two nullable yes/no answers and a settable document
 * identifier.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System.Collections.Generic;

namespace Else.ViewModel.Interfaces
{
    public interface IMADKontakteNachrichtendienste : IScreen, IModelContainer
    {
        ViewModelItemCollection<NachrichtendienstKontaktViewItem, Model.Items.NachrichtendienstKontaktItem, List<Model.Items.NachrichtendienstKontaktItem>> NachrichtendienstKontakte { get; }
        bool? Kontakte { get; set; }
        bool? Gespraech { get; set; }

        string DocumentId { get; set; }
    }
}
