/*
 * Caliburn.Micro screen contract with three nullable choices, a read-only IsMAD flag, a document
 * identifier, a text property and a set of NavigatorItemId values.
 */
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using System.Collections.Generic;
using System.Windows;

namespace Else.ViewModel.Interfaces
{
    public interface IPersoenlichesGespraech : IScreen, IModelContainer
    {
        bool? KeinGespraech { get; set; }
        bool? SiBe { get; set; }
        bool? MAD { get; set; }
        bool IsMAD { get; }

        string DocumentId { get; set; }
        string GespraechInUnterpunktGewunscht { get; set; }
        /// <summary>
        /// Being a HashSet, it holds each NavigatorItemId at most once. The setter lets callers
        /// replace the whole set.
        /// </summary>
        HashSet<NavigatorItemId> GespraechswunschQuellen { get; set; }

    }
}
