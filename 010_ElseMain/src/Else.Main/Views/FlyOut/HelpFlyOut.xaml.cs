/*
 * Flyout panel with three tabs that shows help documents and a list of states. Help requests
 * arrive through the public ShowHelp overloads or the static HelpProvider.HelpTargetChanged event.
 * Both lead to a file path that is loaded into rtbFillHelp, which can then select the fill-help
 * tab and open the flyout. ActiveTab remembers the chosen tab and is applied again each time the
 * flyout opens. The state list is built lazily from master data resolved through IoC and is
 * rebuilt when that data changes.
 */
namespace Else.Main.Views.FlyOut
{
  using System.Windows;
  using System.Windows.Controls;
  using Caliburn.Micro;
  using Commands;
  using Else.Help;
  using Else.Model.MasterData;
  using MahApps.Metro.Controls;
  using ViewModels;

  /// <summary>
  ///   Interaktionslogik für HelpFlyOut.xaml
  /// </summary>
  public partial class HelpFlyOut : Flyout
  {
    /// <summary>
    /// SwitchTab maps each value to one tab item and falls back to the usage tab for any other
    /// value.
    /// </summary>
    public enum TargetTab
    {
      Usage,
      FillHelp,
      StatesP13
    }


    public HelpFlyOut()
    {
      this.InitializeComponent();

      this.ActiveTab = TargetTab.Usage;

      this.IsOpenChanged += this.HelpFlyOut_IsOpenChanged;
      // On load, the flyout's command and input bindings are copied to the host window so they
      // take effect at window level, not only while focus is inside the flyout.
      this.Loaded += (s, e) =>
        {
          var window = Window.GetWindow(this);

          if (window != null)
          {
            if (this.CommandBindings.Count > 0)
            {
              window.CommandBindings.AddRange(this.CommandBindings);
            }

            if (this.InputBindings.Count > 0)
            {
              window.InputBindings.AddRange(this.InputBindings);
            }
          }
        };
      // The usage and instruction file paths come from the ShellViewModel, so they are reloaded
      // whenever the data context changes.
      this.DataContextChanged += (s, e) => { this.LoadInitialFiles(); };

      HelpProvider.HelpTargetChanged += this.HelpProvider_HelpTargetChanged;

      // The state list binds to P13States on the flyout itself, not on the view model.
      this.lstStates.DataContext = this;
    }


    private ShellViewModel ShellViewModel
    {
      get { return this.DataContext as ShellViewModel; }
    }

    private IModelMasterData md;
    /// <summary>
    /// Resolved on first access; the MasterDataChanged handler is attached only then, because the
    /// field is null only before that.
    /// </summary>
    private IModelMasterData MD
    {
      get
      {
        if (this.md == null)
        {
          this.md = IoC.Get<IModelMasterData>();
          this.md.MasterDataChanged += this.md_MasterDataChanged;
        }
        return this.md;
      }
    }
    private void md_MasterDataChanged(object sender, Model.Types.MasterDataChangedEventArgs e)
    {
      // Clearing the cache and forcing the ItemsSource binding to read again makes P13States
      // rebuild from the changed master data.
      this.p13States = null;
      this.lstStates.GetBindingExpression(ListBox.ItemsSourceProperty).UpdateTarget();
    }

    public TargetTab ActiveTab { get; set; }

    /// <summary>
    /// A null element resets to the usage tab and opens the flyout. Otherwise the element's help is
    /// refreshed and its file is shown through the path overload.
    /// </summary>
    public void ShowHelp(DependencyObject depObj, bool helpChanged, bool showHelp)
    {
      if (depObj == null)
      {
        this.ActiveTab = TargetTab.Usage;
        this.ShowHelp(this.ActiveTab);
      }
      else
      {
        HelpProvider.UpdateHelp(depObj, false);
        this.ShowHelp(HelpProvider.GetHelpFilePath(depObj), helpChanged, showHelp);
      }
    }
    public void ShowHelp(TargetTab tab)
    {
      this.ActiveTab = tab;
      this.SwitchTab(this.ActiveTab);
      this.IsOpen = true;
    }

    public void CloseHelp()
    {
      if (this.IsOpen) { this.IsOpen = false; }
    }

    private void HelpProvider_HelpTargetChanged(object sender, HelpProvider.HelpTargetChangedEventArgs e)
    {
      if (this.rtbFillHelp != null && e.Info != null)
      {
        // The header is set only when the event carries target info.
        this.rtbFillHelp.DebugHeader = e.Info.ToString();
      }
      this.ShowHelp(e.FilePath, e.HelpChanged, e.ShowHelp);
    }


    private void HelpFlyOut_IsOpenChanged(object sender, RoutedEventArgs e)
    {
      // Reapplies the remembered tab, because tab selection may have changed while the flyout was
      // closed.
      if (this.IsOpen) { this.SwitchTab(this.ActiveTab); }
    }

    private void ShowHelp(HelpProvider.HelpCategory category, string fileName, bool helpChanged, bool showHelp)
    {
      this.ShowHelp(HelpProvider.GetHelpFilePath(category, fileName), helpChanged, showHelp);
    }

    private void ShowHelp(string filePath, bool helpChanged, bool showHelp)
    {
      // An empty path changes nothing, not even the tab or the open state.
      if (string.IsNullOrEmpty(filePath)) return;

      if (this.rtbFillHelp.File != filePath)
      {
        this.rtbFillHelp.File = filePath;
      }

      // Example: helpChanged true and showHelp false selects the fill-help tab but leaves the
      // flyout open or closed as it was.
      if (helpChanged || showHelp)
      {
        this.ActiveTab = TargetTab.FillHelp;
        this.SwitchTab(this.ActiveTab);
      }

      if (showHelp)
      {
        this.IsOpen = true;
      }
    }

    private void SwitchTab(TargetTab tab)
    {
      switch (tab)
      {
        case TargetTab.Usage:
          this.tabUsage.IsSelected = true;
          break;
        case TargetTab.FillHelp:
          this.tabFillHelp.IsSelected = true;
          break;
        case TargetTab.StatesP13:
          this.tabStatesP13.IsSelected = true;
          break;
        default:
          this.tabUsage.IsSelected = true;
          break;
      }
    }

    private void LoadInitialFiles()
    {
      // Each file is assigned only when there is a view model and the path is non-empty; otherwise
      // the previously loaded file stays.
      var fileUse = this.ShellViewModel == null ? null : this.ShellViewModel.HelpFilePathUsage;
      if (!string.IsNullOrEmpty(fileUse)) this.rtbUsage.File = fileUse;

      var fileAusfullHin = this.ShellViewModel == null ? null : this.ShellViewModel.HelpFilePathInstructions;
      if (!string.IsNullOrEmpty(fileAusfullHin)) this.rtbFillHelp.File = fileAusfullHin;
    }

    private System.Collections.Generic.List<MDState> p13States;
    public System.Collections.Generic.IEnumerable<MDState> P13States
    {
      get
      {
        // Copies SMBSStates once into a list that is reused until md_MasterDataChanged clears it.
        if (this.p13States == null)
        {
          this.p13States = new System.Collections.Generic.List<MDState>();
          foreach (var item in this.MD.SMBSStates)
          {
            this.p13States.Add(item);
          }
        }
        return this.p13States;
      }
    }
  }
}
