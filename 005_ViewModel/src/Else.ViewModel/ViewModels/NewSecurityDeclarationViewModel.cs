/*
 * A dialog screen where the user picks a DeclarationPersonKind and a DeclarationCheckKind, then
 * closes with Continue, returning true, or Cancel, returning false. Eight UI state values are
 * built once in the constructor. Continuing needs both kinds set, and one value needs only the
 * person kind. Each check-kind option is enabled or disabled by whether PersonKind is MADEmployee.
 * Each PersonKind change runs CorrectCheckKind, which resets a check kind that no longer fits to
 * Undefined, so the selection stays within the enabled options. Dispose releases every state
 * value.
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
    public class NewSecurityDeclarationViewModel : Conductor<IScreen>, INewSecurityDeclaration, IDisposable
    {
        private UIStateValue uiStateUe1;
        private UIStateValue uiStateUe2Sabotage;
        private UIStateValue uiStateUe2;
        private UIStateValue uiStateUe3;
        private UIStateValue uiStateUe3Erg;
        private UIStateValue uiStateUe3IE;
        private UIStateValue uiStateCanContinue;
        private UIStateValue uiStatePersonSelected;        

        public NewSecurityDeclarationViewModel()
        {            
            InitUIStateRules();
        }

        private void InitUIStateRules()
        {
            uiStateCanContinue = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationCanContinue, UIStateFlag.Enabled);
            // Both choices must leave Undefined before continuing is enabled.
            uiStateCanContinue.AutoRule(this, () => PersonKind != DeclarationPersonKind.Undefined && CheckKind != DeclarationCheckKind.Undefined);

            uiStatePersonSelected = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationPersonSelected, UIStateFlag.Enabled);
            uiStatePersonSelected.AutoRule(this, () => PersonKind != DeclarationPersonKind.Undefined);
            
            uiStateUe1 = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe1, UIStateFlag.Enabled);
            // Ue1, Ue2Sabotage and Ue3IE are enabled for every person kind except MADEmployee,
            // including Undefined. Ue3Erg is the reverse, and Ue2 and Ue3 are constantly enabled.
            uiStateUe1.AutoRule(this, () => PersonKind != DeclarationPersonKind.MADEmployee);

            uiStateUe2Sabotage = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe2Sabotage, UIStateFlag.Enabled);
            uiStateUe2Sabotage.AutoRule(this, () => PersonKind != DeclarationPersonKind.MADEmployee);

            uiStateUe2 = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe2, UIStateFlag.Enabled);
            uiStateUe2.AutoRule(this, () => true);

            uiStateUe3 = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe3, UIStateFlag.Enabled);
            uiStateUe3.AutoRule(this, () => true);

            uiStateUe3Erg = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe3Erg, UIStateFlag.Enabled);
            uiStateUe3Erg.AutoRule(this, () => PersonKind == DeclarationPersonKind.MADEmployee);

            uiStateUe3IE = new UIStateValue(UIStateKeysNewDeclaration.NewDeclarationUe3IE, UIStateFlag.Enabled);
            uiStateUe3IE.AutoRule(this, () => PersonKind != DeclarationPersonKind.MADEmployee);            
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            DisplayName = Resources.const_neue_Sicherheitserklaerung;
        }

        DeclarationPersonKind personKind;

        /// <summary>
        /// Ermittelt oder legt die "Art der Person bzw. der Identität der Person" fest.        
        /// </summary>
        public DeclarationPersonKind PersonKind
        {
            get
            {
                return personKind;
            }
            set
            {
                if (this.personKind != value)
                {
                    personKind = value;
                    NotifyOfPropertyChange(() => PersonKind);
                    // Runs after the PersonKind notification, so any CheckKind notification it
                    // causes follows it.
                    CorrectCheckKind();
                }
            }
        }

        DeclarationCheckKind checkKind;
        
        /// <summary>
        /// Ermittelt oder legt die "Art der vorgesehenen Überprüfung" fest.
        /// </summary>
        public DeclarationCheckKind CheckKind
        {
            get
            {
                return checkKind;
            }
            set
            {
                if (this.checkKind != value)
                {
                    checkKind = value;
                    NotifyOfPropertyChange(() => CheckKind);
                }
            }
        }

        /// <summary>
        /// Abbrechen.
        /// </summary>
        public async void Cancel()
        {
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
        /// Example: CheckKind Ue1 and PersonKind switched to MADEmployee gives Undefined; CheckKind
        /// Ue3Erg or Ue2Erg and any other kind gives Undefined. Ue2 and Ue3 survive every person
        /// change, and Ue2Erg is also cleared here even though no state value exists for it.
        /// </summary>
        private void CorrectCheckKind()
        {
            if (personKind == DeclarationPersonKind.Undefined)
            {
                // Goes through the property so the view is notified; the else branch below then
                // sees Undefined and changes nothing.
                CheckKind = DeclarationCheckKind.Undefined;
            }

            if(PersonKind == DeclarationPersonKind.MADEmployee)
            {
                switch (CheckKind)
                {
                    case DeclarationCheckKind.Ue1:
                    case DeclarationCheckKind.Ue2Sabotage:
                    case DeclarationCheckKind.Ue3IE:
                        CheckKind = DeclarationCheckKind.Undefined;
                        break;
                }
            }
            else
            {
                switch (CheckKind)
                {
                    case DeclarationCheckKind.Ue3Erg:
                        CheckKind = DeclarationCheckKind.Undefined;
                        break;
                    case DeclarationCheckKind.Ue2Erg:
                        CheckKind = DeclarationCheckKind.Undefined;
                        break;
                }
            }
        }

        /// <summary>
        /// Disposes each state value created by InitUIStateRules; no finalizer exists, so a call
        /// with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (uiStateUe1 != null)
                    uiStateUe1.Dispose();

                if (uiStateUe2Sabotage != null)
                    uiStateUe2Sabotage.Dispose();

                if (uiStateUe2 != null)
                    uiStateUe2.Dispose();

                if (uiStateUe3 != null)
                    uiStateUe3.Dispose();

                if (uiStateUe3Erg != null)
                    uiStateUe3Erg.Dispose();

                if (uiStateUe3IE != null)
                    uiStateUe3IE.Dispose();

                if (uiStateCanContinue != null)
                    uiStateCanContinue.Dispose();

                if (uiStatePersonSelected != null)
                    uiStatePersonSelected.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
