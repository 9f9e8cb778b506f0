/*
 * Holds the shell's navigator bookkeeping and builds the shell. The constructor resolves one of
 * two services and sets up the matching validation display order, chosen by IsSiBe. It then makes
 * this instance the static default for the dialog manager, the validatable screens and the
 * validation-result ordering helpers, so later code reaches the shell through those hooks. It also
 * subscribes to accordion collapse events and update progress, and starts an update check on a
 * background task.
 */
using Else.Base.AppData;
using Else.Base.AutoUpdate;
using Else.Base.Logging;
using Else.Base.Validation;
using Else.Controls.Utils;
using Else.Main.Views.Dialogs;
using Else.Model.SessionData;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using Fluent;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        /// <summary>
        /// The three file extensions are read from the resource library once per instance.
        /// </summary>
        private readonly string FileTypeElse = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUe;
        private readonly string FileTypeElseErkl = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeErkl;
        private readonly string FileTypeElseAuftrag = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeAuftrag;
        
	private ObservableCollection<INavigatorItem> navigatorItems = new ObservableCollection<INavigatorItem>();
        private List<INavigatorItem> lstNavigatorItems = new List<INavigatorItem>();
        private readonly Dictionary<string, int> dictNavigatorItemsNumberIndex = new Dictionary<string, int>();
        private readonly Dictionary<String, Tuple<string, bool>> dictNavigatorTargetPathToNumber = new Dictionary<string, Tuple<string, bool>>();
        /// <summary>
        /// Starts at -1, which is not a valid index into either navigator list.
        /// </summary>
        private int currentItemIndex = -1;
        private readonly Logger logger = new Logger(typeof(ShellViewModel));
        private readonly ValidationResultDisplayOrder validationResultDisplayOrder = new ValidationResultDisplayOrder();

	public ShellViewModel(IWindowManager wm)
        {
            this.wm = wm;
            InitUIStateRules();
            // Only one of NewOrder or NewSecurityDeclaration is set, each paired with its own
            // result display order.
            if (IsSiBe)
            {
                this.NewOrder = IoC.Get<INewOrder>();
                InitSiBeValidationResultDisplayOrder();
            }
            else
            {
                this.NewSecurityDeclaration = IoC.Get<INewSecurityDeclaration>();
                InitBPValidationResultDisplayOrder();
            }
            this.NavigatorVisibility = Visibility.Collapsed;
            IValidator validator = IoC.Get<IValidator>();
            // This is a static hook, so the most recently built shell decides how child result
            // nodes are sorted.
            ValidatorResultNode.SortChildren = SortValidatorResultNodes;
            // neuer ElseDialogManager braucht Referenz von Shell
            Else.Main.Views.Dialogs.ElseDialogManager.SetDefaultContext(this);
	    AccordionPanelManager.PreviewAutoCollapseFlagChanged += AccordionPanelManager_PreviewAutoCollapseFlagChanged;
            AccordionPanelManager.AutoCollapseFlagChanged += AccordionPanelManager_AutoCollapseFlagChanged;
            // The lambda reads SessionData on each call instead of capturing the flag's value now.
            AutoUpdater.TryCheckForUpdateTest = ad =>
            {
                return SessionData.CheckForUpdate;
            };
            AutoUpdater.Progress += autoUpdater_Progress;
            // Progress is subscribed before the check starts, so early events reach the handler;
            // the check runs on the thread pool, so the handler may run off the UI thread.
            Task.Run(() => AutoUpdater.CheckForUpdate());
            Else.ViewModel.Framework.ValidatableScreen.ShellBase = this;

            // sort provider of helper classes
            ValidationResultOrderUtils.ValidationResultOrderProvider = this;
        }

        private readonly object checkAsyncLock = new object();
        /// <summary>
        /// A HashSet keeps an item validated several times only once.
        /// </summary>
        private readonly HashSet<INavigatorItem> validatedItemsDuringSuspend = new HashSet<INavigatorItem>();
    }
}
