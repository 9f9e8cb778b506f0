/*
 * Shows a list of WohnsitzFehler entries in a Metro dialog and reports how the user closed it.
 * ShowDialog sets up the dialog, shows it and waits until it has unloaded. Then it turns two
 * shared properties, Canceled and WohnsitzFehlerTarget, into a result. The OK, cancel and jump
 * handlers set those two properties before hiding the dialog, so their values decide the result.
 * The OK button is shown only when finalizing is allowed and no entry has ValidationKind.Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using MahApps.Metro.Controls.Dialogs;
using Else.WpfBase.Utils;
using System.Windows.Markup;

namespace Else.Main.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for WohnsitzeFehlerDialog.xaml
	/// </summary>
	public partial class WohnsitzeFehlerDialog : CustomDialog
	{
		public WohnsitzeFehlerDialog()
		{
			InitializeComponent();
		}
		protected override void OnLoaded()
		{
			base.OnLoaded();
			// Focus is set at ApplicationIdle priority, after OnPropertyChanged has decided
			// whether the OK button is visible and layout has run. Focus only moves to OK when
			// that button is visible.
			WpfUtils.InvokeDelayed( new Action( () =>
			{
				if (btnAngabenSindOK.Visibility == System.Windows.Visibility.Visible)
				{
					btnAngabenSindOK.Focus();
					Keyboard.Focus(btnAngabenSindOK);
				}
			} ), DispatcherPriority.ApplicationIdle );
		}
		#region Constructor

		public WohnsitzeFehlerDialog( object dataContext ) : this()
		{
			this.DataContext = dataContext;
		}
		#endregion Constructor

		#region Public properties

		public string DialogTitle
		{
			get { return (string)base.GetValue( DialogTitleProperty ); }
			set { base.SetValue( DialogTitleProperty, value ); }
		}
		/// <summary>
		/// The default title comes from the resources. ShowDialog only replaces it when the caller
		/// passes a title that is not blank.
		/// </summary>
		public static readonly DependencyProperty DialogTitleProperty =
				DependencyProperty.Register( "DialogTitle", typeof( string ), typeof( WohnsitzeFehlerDialog ),
				new UIPropertyMetadata( Else.ResourceLib.Properties.Resources.dlg_WohnsitzeFehlerDialog_DialogTitle ) );

		public List<WohnsitzFehler> ErrorMessages
		{
			get { return (List<WohnsitzFehler>)base.GetValue( ErrorMessagesProperty ); }
			set { base.SetValue( ErrorMessagesProperty, value ); }
		}
		public static readonly DependencyProperty ErrorMessagesProperty =
				DependencyProperty.Register( "ErrorMessages", typeof( List<WohnsitzFehler> ), typeof( WohnsitzeFehlerDialog ),
				new UIPropertyMetadata( null ) );

		public WohnsitzFehler WohnsitzFehlerTarget
		{
			get { return (WohnsitzFehler)base.GetValue( WohnsitzFehlerTargetProperty ); }
			set { base.SetValue( WohnsitzFehlerTargetProperty, value ); }
		}
		public static readonly DependencyProperty WohnsitzFehlerTargetProperty =
				DependencyProperty.Register( "WohnsitzFehlerTarget", typeof( WohnsitzFehler ), typeof( WohnsitzeFehlerDialog ),
				new UIPropertyMetadata( null ) );

		public bool Canceled
		{
			get { return (bool)base.GetValue( CanceledProperty ); }
			set { base.SetValue( CanceledProperty, value ); }
		}
		public static readonly DependencyProperty CanceledProperty =
				DependencyProperty.Register( "Canceled", typeof( bool ), typeof( WohnsitzeFehlerDialog ),
				new UIPropertyMetadata( false ) );

		public bool AllowFinalize
		{
			get { return (bool)base.GetValue( AllowFinalizeProperty ); }
			set { base.SetValue( AllowFinalizeProperty, value ); }
		}
		public static readonly DependencyProperty AllowFinalizeProperty =
			DependencyProperty.Register( "AllowFinalize", typeof( bool ), typeof( WohnsitzeFehlerDialog ),
			new UIPropertyMetadata( false ) );


		#endregion Public properties

		#region Public static methods
		/// <summary>
		/// Throws ArgumentException when dataContext is null. Setting ErrorMessages and
		/// AllowFinalize here triggers OnPropertyChanged, which sets the OK button's visibility
		/// before the dialog appears.
		/// </summary>
		public static async Task<Tuple<WohnsitzeFehlerDialogResult, WohnsitzFehler>> ShowDialog(object dataContext, List<WohnsitzFehler> errorMessages,
			string dialogTitle = null, bool allowFinalize = false)
		{
			if( dataContext == null )
			{
				throw new ArgumentException( "dataContext" );
			}
			
			var dialog = new WohnsitzeFehlerDialog( dataContext );
			dialog.ErrorMessages = errorMessages;
			if( !string.IsNullOrWhiteSpace( dialogTitle ) )
			{
				dialog.DialogTitle = dialogTitle;
			}
			dialog.AllowFinalize = allowFinalize;

			var mySettings = new MetroDialogSettings() { ColorScheme = MetroDialogColorScheme.Theme, AnimateHide = true, AnimateShow = false };
			await ElseDialogManager.ShowMetroDialogAsync(dialog, mySettings);
			// warte darauf, dass der Dialog geschlossen wird
			await dialog.WaitUntilUnloadedAsync();

			// Canceled is checked first, so cancel wins over a stored target. In the last branch
			// WohnsitzFehlerTarget is null, so an acknowledged result always carries a null entry.
			if (dialog.Canceled)
			{
				return new Tuple<WohnsitzeFehlerDialogResult, WohnsitzFehler>( WohnsitzeFehlerDialogResult.Canceled, null);
			}
			else if (dialog.WohnsitzFehlerTarget != null)
			{
				return new Tuple<WohnsitzeFehlerDialogResult, WohnsitzFehler>( WohnsitzeFehlerDialogResult.JumpToTarget, dialog.WohnsitzFehlerTarget );
			}
			else
			{
				return new Tuple<WohnsitzeFehlerDialogResult, WohnsitzFehler>( WohnsitzeFehlerDialogResult.Acknowlegded, dialog.WohnsitzFehlerTarget );
			}
		}

		#endregion Public static methods
		#region EventHandler

		private void btnSprungZuFehler_Click(object sender, RoutedEventArgs e)
		{
			ExecuteSprungZuFehler(sender as FrameworkElement);
		}

		/// <summary>
		/// A command can be raised from inside a template, so the element that started it is taken
		/// from OriginalSource rather than from sender.
		/// </summary>
		private void WohnsitzFehlerJumpToSource_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			this.ExecuteSprungZuFehler(e.OriginalSource as FrameworkElement);
		}

		/// <summary>
		/// The element's DataContext must be a WohnsitzFehler, otherwise nothing happens and the
		/// dialog stays open. The element's name selects which of the three targets is recorded. A
		/// name not listed in the switch leaves ResultErrorTarget unchanged, but the dialog still
		/// closes with that entry as the jump target.
		/// </summary>
		private void ExecuteSprungZuFehler(FrameworkElement fe)
		{
			if (fe == null)
			{
				return;
			}
			if (fe != null && fe.DataContext is WohnsitzFehler)
			{
				var wohnsitzFehler = fe.DataContext as WohnsitzFehler;
				switch (fe.Name)
				{
					case "btnSprungZuFehler":
						wohnsitzFehler.SetResultErrorTarget(wohnsitzFehler.ErrorTarget);
						break;
					case "btnSprungZuFehler2":
						wohnsitzFehler.SetResultErrorTarget(wohnsitzFehler.ErrorTarget2);
						break;
					case "btnSprungZuFehler3":
						wohnsitzFehler.SetResultErrorTarget(wohnsitzFehler.ErrorTarget3);
						break;
				}
				this.WohnsitzFehlerTarget = fe.DataContext as WohnsitzFehler;
				this.Canceled = false;
				// The hide is not awaited. ShowDialog resumes only once the dialog has unloaded,
				// and by then the target and Canceled are already set.
				ElseDialogManager.HideMetroDialogAsync(this);
			}
		}

		#endregion EventHandler

		#region Dialog handling

		/// <summary>
		/// Clearing the target makes ShowDialog report Acknowlegded rather than JumpToTarget.
		/// </summary>
		private void btnAngabenSindOK_Click(object sender, RoutedEventArgs e)
		{
			Canceled = false;
			WohnsitzFehlerTarget = null;
			ElseDialogManager.HideMetroDialogAsync(this);
		}

		/// <summary>
		/// Canceled set to true makes ShowDialog return Canceled with a null entry, whatever target
		/// was stored.
		/// </summary>
		private void btnAbbrechen_Click(object sender, RoutedEventArgs e)
		{
			Canceled = true;
			WohnsitzFehlerTarget = null;
			ElseDialogManager.HideMetroDialogAsync(this);
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Visibility is recalculated when AllowFinalize changes, or when ErrorMessages is set
			// to a list. With AllowFinalize true and entries of other kinds only, OK is visible. A
			// single Error entry, or AllowFinalize false, collapses it.
			if( e.Property.Name == "AllowFinalize" || ( e.Property.Name == "ErrorMessages" && ErrorMessages != null ) )
			{
				var showErrorResult = ErrorMessages != null && ErrorMessages.Where(err => err.ValidationKind == ValidationKind.Error ).Count() > 0;
				btnAngabenSindOK.Visibility = showErrorResult || !AllowFinalize ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			}
			base.OnPropertyChanged( e );
		}
		/// <summary>
		/// Escape goes through the cancel button's Click handler, so it sets the same state as
		/// clicking cancel. Marking the key as handled stops further handling of it.
		/// </summary>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			if( e.Key == Key.Escape )
			{
				this.btnAbbrechen.RaiseEvent( new RoutedEventArgs( ButtonBase.ClickEvent ) );
				e.Handled = true;
			}
			base.OnKeyDown( e );
		}
		#endregion Dialog handling

		#region Classes

		/// <summary>
		/// Undefined is never returned by ShowDialog. The other three values match the three ways
		/// the dialog can close.
		/// </summary>
		public enum WohnsitzeFehlerDialogResult
		{
			Undefined = 0,
			Canceled = 1,
			Acknowlegded = 2,
			JumpToTarget = 3,
		}

		#endregion Classes
	}


}
