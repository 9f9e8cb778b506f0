/*
 * Caliburn.Micro screen contract with nullable answers for SonstigeUmstaende, Gespraech and
 * VorherigeUeberpruefung, a get-only collection of FruehereUeberpruefung items, and a document
 * identifier.
 */
using Caliburn.Micro;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System.Collections.Generic;

namespace Else.ViewModel.Interfaces
{
    public interface ISonstiges : IScreen, IModelContainer
    {
        bool? SonstigeUmstaende { get; set; }
        bool? Gespraech { get; set; }

        /// <summary>
        /// The flag is separate from the collection below, so this contract alone does not keep the
        /// two in step.
        /// </summary>
        bool? VorherigeUeberpruefung { get; set; }
        ViewModelItemCollection<FruehereUeberpruefungViewItem, FruehereUeberpruefungItem, List<FruehereUeberpruefungItem>> FruehereUeberpruefungen { get; }
        
        string DocumentId { get; set; }
    }
}
