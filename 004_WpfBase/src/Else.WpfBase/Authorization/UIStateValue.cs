using System;
using System.Linq.Expressions;
using System.Windows;

namespace Else.WpfBase.Authorization
{
	public enum UIStateFlag
	{
		Enabled,
		Visible
	}

	/// <summary>
	/// A UIStateValue is a StateRule that, when true, allows a given UIStateFlag
	/// The StateFlag is based on a Key string and a value
	/// </summary>
	public class UIStateValue : StateRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UIStateValue"/> class.
		/// </summary>
		/// <param name="key">This is the key that would be used in the UIStateBehavior to define whether
		/// the UIStateFlag is on or off for a given control.  This can either be a string or an enum.  If an enum,
		/// this value will be the enum's type and value strings.</param>
		/// <param name="flag">The flag.</param>
		public UIStateValue( object key, UIStateFlag flag = UIStateFlag.Enabled ) : base()
		{
			if ( key == null )
			{
				throw new ArgumentNullException( "key" );
			}

			this.Key = null;
			if ( key.GetType().IsEnum == true )
			{
				// Same form that UIStateBehavior builds for enum keys, e.g. "Ns.Right_Edit".
				this.Key = string.Format( "{0}_{1}", key.GetType().FullName, key.ToString() );
			}
			else
			{
				this.Key = key.ToString();
			}
			
			this.StateFlag = flag;
		}


		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key { get; private set; }

		/// <summary>
		/// Gets the state flag.
		/// </summary>
		/// <value>The state flag.</value>
		public UIStateFlag StateFlag { get; private set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public override bool Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				if ( value != base.Value )
				{
					base.Value = value;
				}

				// Called on every set, even when the value is unchanged; UIState.SetValue filters
				// repeats, so controls are updated only when the flag really changes.
				UIStateBehavior.SetUIState( this.Key, this.StateFlag, value );
			}
		}
	}
}
