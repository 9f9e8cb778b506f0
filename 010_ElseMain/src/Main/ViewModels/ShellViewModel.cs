extern alias Else_Base;
extern alias Else_Controls;
extern alias Else_Help;
extern alias Else_Model;
extern alias Else_ViewModel;
extern alias Else_ResourceLib;
using Else_Base::Else.Base.AppData;
using Else_Base::Else.Base.AutoUpdate;
using Else_Base::Else.Base.DeclarationData;
using Else_Base::Else.Base.DependencyInjection;
using Else_Base::Else.Base.Exceptions;
using Else_Base::Else.Base.Extensions;
using Else_Base::Else.Base.Logging;
using Else_Base::Else.Base.Translation;
using Else_Base::Else.Base.Validation;
using Else_Controls::Else.Controls.ItemsControls.Navigator;
using Else_Controls::Else.Controls.Utils;
using Else.Main.Services.Progressbar;
using Else.Main.Views.Dialogs;
using Else.Main.Views.Dialogs.UiView;
using Else_Model::Else.Model.SessionData;
using Else_Model::Else.Model.Sich.JaxbExtensions;
using Else_ViewModel::Else.ViewModel.CollectionFilters;
using Else_ViewModel::Else.ViewModel.Framework;
using Else_ViewModel::Else.ViewModel.Interfaces;
using Else_ViewModel::Else.ViewModel.Models;
using Else_ViewModel::Else.ViewModel.Models.NavigatorItems.BP;
using Else_ViewModel::Else.ViewModel.Models.NavigatorItems.SiBe;
using Else_ViewModel::Else.ViewModel.Navigator;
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
using PdfiumViewer;
using Else_Base::Else.Base.Messages;
using RelayCommand = Else_ViewModel::Else.ViewModel.Commands.RelayCommand;
using Else.Main.Services.FileHelper;
using DevUtils = Else_Base::Else.Base.DevUtils.DevUtils;
using Else_Help::Else.Help.HelpProvider;
using System.Windows.Threading;
using Else_Base::Else.Base.ProbandenDBService;
using Else_Base::Else.Base.Exceptions.UserMessage;

namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        private readonly string FileTypeElse = Else_ResourceLib::Else.ResourceLib.Properties.Resources.const_FileExtension_SichUe;
        private readonly string FileTypeElseErkl = Else_ResourceLib::Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeErkl;
        private readonly string FileTypeElseAuftrag = Else_ResourceLib::Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeAuftrag;
        
	private ObservableCollection<INavigatorItem> navigatorItems = new ObservableCollection<INavigatorItem>();
        private List<INavigatorItem> lstNavigatorItems = new List<INavigatorItem>();
        private readonly Dictionary<string, int> dictNavigatorItemsNumberIndex = new Dictionary<string, int>();
        private readonly Dictionary<String, Tuple<string, bool>> dictNavigatorTargetPathToNumber = new Dictionary<string, Tuple<string, bool>>();
        private int currentItemIndex = -1;
        private readonly Logger logger = new Logger(typeof(ShellViewModel));
        private readonly ValidationResultDisplayOrder validationResultDisplayOrder = new ValidationResultDisplayOrder();

	public ShellViewModel(IWindowManager wm)
        {
            this.wm = wm;
            InitUIStateRules();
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
            ValidatorResultNode.SortChildren = SortValidatorResultNodes;
            // neuer ElseDialogManager braucht Referenz von Shell
            Else.Main.Views.Dialogs.ElseDialogManager.SetDefaultContext(this);
	    AccordionPanelManager.PreviewAutoCollapseFlagChanged += AccordionPanelManager_PreviewAutoCollapseFlagChanged;
            AccordionPanelManager.AutoCollapseFlagChanged += AccordionPanelManager_AutoCollapseFlagChanged;
            AutoUpdater.TryCheckForUpdateTest = ad =>
            {
                return SessionData.CheckForUpdate;
            };
            AutoUpdater.Progress += autoUpdater_Progress;
            Task.Run(() => AutoUpdater.CheckForUpdate());
            Else_ViewModel::Else.ViewModel.Framework.ValidatableScreen.ShellBase = this;

            // sort provider of helper classes
            ValidationResultOrderUtils.ValidationResultOrderProvider = this;
        }

        private readonly object checkAsyncLock = new object();
        private readonly HashSet<INavigatorItem> validatedItemsDuringSuspend = new HashSet<INavigatorItem>();
    }
}
