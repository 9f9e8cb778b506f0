/*
 * Holds one shared set of WPF routed UI commands for the ribbon's application menu, document
 * import, help, navigation, validation follow-up and accordion panels. Each command is built once,
 * when the class is first used, and is then exposed through a get-only static property. Views and
 * view models bind to these properties, and command routing links them through the one shared
 * instance of each command.
 */
using System.Linq;
using System.Windows.Input;

namespace Else.Main.Commands
{
  public static class RibbonCommands
  {
    /// <summary>
    /// Each constructor call takes three values: the display text first (RoutedUICommand.Text),
    /// then the command Name, then typeof(RibbonCommands) as the owner type. The fields are not
    /// readonly, but no member of this class assigns them after initialization, so every property
    /// keeps returning the object created here.
    /// </summary>
    private static RoutedUICommand cmdOpenNewDialog = new RoutedUICommand("Open 'New' in Ribbon's AppMenu", "OpenNewDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenLoadDialog = new RoutedUICommand("Open 'Load' in Ribbon's AppMenu", "OpenLoadDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenSaveDialog = new RoutedUICommand("Open 'Save' in Ribbon's AppMenu", "OpenSaveDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenSaveAsDialog = new RoutedUICommand("Open 'Save As' in Ribbon's AppMenu", "OpenSaveAsDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenPrintDialog = new RoutedUICommand("Open 'Print' in Ribbon's AppMenu", "OpenPrintDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenCreateDialog = new RoutedUICommand("Open 'Create' in Ribbon's AppMenu", "OpenCreateDialog", typeof(RibbonCommands));
    /// <summary>
    /// Unlike the entries above, this command is meant to close the AppMenu rather than open a page
    /// in it.
    /// </summary>
    private static RoutedUICommand cmdCloseAppMenu = new RoutedUICommand("Closed the Ribbon's AppMenu", "CloseAppMenu", typeof(RibbonCommands));

    /// <summary>
    /// These commands trigger actions directly rather than opening an AppMenu page.
    /// </summary>
    private static RoutedUICommand cmdDocumentImport = new RoutedUICommand("Executes 'import' function", "DocumentImport", typeof(RibbonCommands));
    private static RoutedUICommand cmdSaveDienststelle = new RoutedUICommand("Executes 'Dienststelle speichern' function", "SaveDienststelle", typeof(RibbonCommands));

    private static RoutedUICommand cmdOpenHelpDialog = new RoutedUICommand("Open 'Help' in Ribbon's AppMenu", "OpenHelpDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenHelpAsPdf = new RoutedUICommand("Open 'Help as PDF' in Ribbon's AppMenu", "OpenHelpAsPdf", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenCheckDialog = new RoutedUICommand("Open 'Check' in Ribbon's AppMenu", "OpenCheckDialog", typeof(RibbonCommands));
    private static RoutedUICommand cmdOpenStatesP13Dialog = new RoutedUICommand("Open 'StatesP13' in Ribbon's AppMenu", "OpenStatesP13Dialog", typeof(RibbonCommands));

    /// <summary>
    /// WPF matches a CommandBinding to a command by object reference, not by Name. So these
    /// navigation commands stay distinct as long as each field holds its own instance.
    /// </summary>
    private static RoutedUICommand cmdMoveNext = new RoutedUICommand("Navigation: move next", "NavigationMoveNext", typeof(RibbonCommands));
    private static RoutedUICommand cmdMovePrev = new RoutedUICommand("Navigation: move previous", "NavigationMoveNext", typeof(RibbonCommands));
    private static RoutedUICommand cmdEscapeKeyHandling = new RoutedUICommand("Handle ESC key in Shell", "EscapeKeyHandling", typeof(RibbonCommands));

    /// <summary>
    /// This command carries no data of its own; which warning gets confirmed depends on the
    /// parameter and handler supplied at execution time.
    /// </summary>
    private static RoutedUICommand cmdConfirmValidationWarning = new RoutedUICommand("Confirm a confirmable warning", "ConfirmValidationWarning", typeof(RibbonCommands));

    private static RoutedUICommand cmdValidationJumpToSource = new RoutedUICommand("Jump to source of error from validation result", "ValidationJumpToSource", typeof(RibbonCommands));
    /// <summary>
    /// This command has the same display text as cmdValidationJumpToSource, but it is a separate
    /// object. A handler bound to one of them does not receive executions of the other.
    /// </summary>
    private static RoutedUICommand cmdWohnsitzFehlerJumpToSource = new RoutedUICommand("Jump to source of error from validation result", "WohnsitzFehlerJumpToSource", typeof(RibbonCommands));


    private static RoutedUICommand cmdAccordionExpandAll = new RoutedUICommand("Expand all Accordion panels", "AccordionExpandAll", typeof(RibbonCommands));
    private static RoutedUICommand cmdAccordionCollapseAll = new RoutedUICommand("Collapse all Accordion panels", "AccordionCollapseAll", typeof(RibbonCommands));

    /// <summary>
    /// Every get returns the same stored instance. A binding made through XAML and a handler
    /// registered in code therefore refer to one command.
    /// </summary>
    public static RoutedUICommand OpenNewDialog { get { return cmdOpenNewDialog; } }

    public static RoutedUICommand OpenLoadDialog { get { return cmdOpenLoadDialog; } }

    public static RoutedUICommand OpenSaveDialog { get { return cmdOpenSaveDialog; } }

    public static RoutedUICommand OpenSaveAsDialog { get { return cmdOpenSaveAsDialog; } }

    public static RoutedUICommand OpenPrintDialog { get { return cmdOpenPrintDialog; } }

    public static RoutedUICommand OpenCreateDialog { get { return cmdOpenCreateDialog; } }

    public static RoutedUICommand CloseAppMenu { get { return cmdCloseAppMenu; } }

    public static RoutedUICommand DocumentImport { get { return cmdDocumentImport; } }

    public static RoutedUICommand SaveDienststelle { get { return cmdSaveDienststelle; } }


    public static RoutedUICommand OpenHelpDialog { get { return cmdOpenHelpDialog; } }

    public static RoutedUICommand OpenHelpAsPdf { get { return cmdOpenHelpAsPdf; } }
    public static RoutedUICommand OpenCheckDialog { get { return cmdOpenCheckDialog; } }
    public static RoutedUICommand OpenStatesP13Dialog { get { return cmdOpenStatesP13Dialog; } }

    /// <summary>
    /// The property names here differ from the backing field names (cmdMoveNext and cmdMovePrev),
    /// so search by the field when tracing usages.
    /// </summary>
    public static RoutedUICommand NavigationMoveNext { get { return cmdMoveNext; } }

    public static RoutedUICommand NavigationMovePrev { get { return cmdMovePrev; } }
    public static RoutedUICommand EscapeKeyHandling { get { return cmdEscapeKeyHandling; } }

    /// <summary>
    /// Confirm a warning out of an array of <see cref="ValidatorResult"/>
    /// with key == ErrorCodes.W_CONFIRM_....XYZ
    /// </summary>
    public static RoutedUICommand ConfirmValidationWarning { get { return cmdConfirmValidationWarning; } }

    /// <summary>
    /// Jump to the source of error from validation inside Shell
    /// </summary>
    public static RoutedUICommand ValidationJumpToSource { get { return cmdValidationJumpToSource; } }
    
    /// <summary>
    /// Jump to the source of error from validation inside Shell
    /// </summary>
    public static RoutedUICommand WohnsitzFehlerJumpToSource { get { return cmdWohnsitzFehlerJumpToSource; } }
    
    /// <summary>
    /// These two commands are paired. They are only declared here; the expand or collapse behaviour
    /// comes from whichever CommandBinding handles them.
    /// </summary>
    public static RoutedUICommand AccordionExpandAll { get { return cmdAccordionExpandAll; } }

    public static RoutedUICommand AccordionCollapseAll { get { return cmdAccordionCollapseAll; } }
  }
}
