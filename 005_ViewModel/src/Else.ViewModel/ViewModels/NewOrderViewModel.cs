/*
 * A dialog screen where the user picks an OrderKind and closes with Continue, returning true, or
 * Cancel, returning false. One UI state value enables continuing only while InitialOrderKind
 * differs from Undefined. Disposing releases that value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Authorization;
using Caliburn.Micro;

namespace Else.ViewModel.ViewModels
{
    public class NewOrderViewModel : Conductor<IScreen>, INewOrder, IDisposable
    {
        private UIStateValue uiStateCanContinue;                

        public NewOrderViewModel()
        {            
            InitUIStateRules();
        }

        private void InitUIStateRules()
        {
            uiStateCanContinue = new UIStateValue(UIStateKeysNewDeclaration.NewOrderCanContinue, UIStateFlag.Enabled);
            // The condition is handed to AutoRule with this view model as its source, tying the
            // continue state to InitialOrderKind.
            uiStateCanContinue.AutoRule(this, () => InitialOrderKind != OrderKind.Undefined);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Set after base activation, on every activation.
            DisplayName = Resources.const_neuer_Auftrag;
        }

        OrderKind initialOrderKind;

        /// <summary>
        /// Ermittelt oder legt die Art des Auftrags fest.
        /// </summary>
        public OrderKind InitialOrderKind
        {
            get
            {
                return initialOrderKind;
            }
            set
            {
                if (this.initialOrderKind != value)
                {
                    initialOrderKind = value;
                    NotifyOfPropertyChange(() => InitialOrderKind);
                }
            }
        }
        
        /// <summary>
        /// Abbrechen.
        /// </summary>
        public async void Cancel()
        {
            // Passes false as the Caliburn.Micro dialog result, which the caller reads as
            // cancelled; Continue passes true.
            await TryCloseAsync(false);
        }

        /// <summary>
        /// Fortfahren.
        /// </summary>
        public async void Continue()
        {
            await TryCloseAsync(true);
        }

        /// <summary>
        /// No finalizer is declared, so a call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (uiStateCanContinue != null)
                {
                    uiStateCanContinue.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
