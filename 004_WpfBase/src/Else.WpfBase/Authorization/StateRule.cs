using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Else.Base.Utils;

namespace Else.WpfBase.Authorization
{
	/// <summary>
	/// Abstract class for state rules.  These rules are a single boolean value
	/// that is defined by the results of a method or instance members
	/// of a given class. 
	/// </summary>
	/// <example>
	/// StateRule authorizedOnlyForFemales = new StateRule();
	/// //female controls
	/// authorizedOnlyForFemales.AutoRule( this, () => this.IsLoggedIn && this.Gender == Gender.Female );
	/// </example>
	public class StateRule : StateValue, IDisposable
	{
		// These cannot be weak references.  Expression find latching
		// and once an expression is find-latched, it cannot
		// be released naturally
		Func<bool> rule;
		/// <summary>
		/// Keyed by notifier instance, so each target is subscribed once however many names it has.
		/// These are strong references and keep the targets alive until Dispose.
		/// </summary>
		Dictionary<INotifyPropertyChanged, List<string>> observedProperties = new Dictionary<INotifyPropertyChanged, List<string>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="StateRule"/> class.
		/// </summary>
		public StateRule() : base()
		{
			
		}

		/// <summary>
		/// Adds a instance of a state value to the observed properties
		/// </summary>
		/// <param name="stateValue">The state value.</param>
		public void AddStateValue( StateValue stateValue )
		{
			this.AddObservedProperty( stateValue, () => stateValue.Value );
		}

		/// <summary>
		/// Adds an observed property.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="property">The property.</param>
		public void AddObservedProperty<TProperty>( INotifyPropertyChanged target, Expression<Func<TProperty>> property )
		{
			this.AddObservedProperty( target, CSUtils.PN<TProperty>( property ) );
		}

		/// <summary>
		/// Adds the observed property.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="propertyName">The property name.</param>
		public void AddObservedProperty( INotifyPropertyChanged target, string propertyName )
		{
			if ( target == null )
			{
				throw new ArgumentNullException( "target" );
			}

			if ( string.IsNullOrEmpty( propertyName ) )
			{
				throw new ArgumentNullException( "propertyName" );
			}

			// A StateValue may only be observed through its Value property.
			if ( target is StateValue && propertyName.Equals( "Value" ) == false )
			{
				throw new ArgumentException( "Use AddStateValue for StateValue objects" );
			}
			List<string> propertyNames = null;
			if ( this.observedProperties.TryGetValue( target, out propertyNames ) == false )
			{
				propertyNames = new List<string>();
				this.observedProperties.Add( target, propertyNames );
				// Subscribe only when the target is first added, so one change raises one handler
				// call.
				target.PropertyChanged += new PropertyChangedEventHandler( target_PropertyChanged );
			}
			// A duplicate name is ignored, so a name is never listed twice.
			if ( propertyNames.Contains( propertyName ) == false )
			{
				propertyNames.Add( propertyName );
			}
		}

		void target_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( sender is INotifyPropertyChanged )
			{
				List<string> propertyNames = null;
				// Changes to properties that were not registered for this sender do not trigger a
				// recalculation.
				if ( this.observedProperties.TryGetValue( (INotifyPropertyChanged) sender, out propertyNames ) == true
						&& propertyNames.Contains( e.PropertyName ) == true )
				{
					this.Recalculate();
				}
			}

		}


		/// <summary>
		/// Gets or sets the rule.
		/// </summary>
		/// <value>The rule.</value>
		public Func<bool> Rule
		{
			get
			{
				return this.rule;
			}
			set
			{
				this.rule = value;
				// Recalculate at once so Value reflects the new rule.
				this.Recalculate();
			}
		}

		/// <summary>
		/// Converts a method into an instance binding rule for a StateValue
		/// Use this so the method is recalculated anytime one of the dot-notation
		/// observed property is updated
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="expression">The expression.</param>
		/// <returns>Returns the number of properties used in the expression</returns>
		public int AutoRule( INotifyPropertyChanged target, Expression<Func<bool>> expression )
		{
			if ( target == null )
			{
				throw new ArgumentNullException( "instance" );
			}

			if ( expression == null )
			{
				throw new ArgumentNullException( "expression" );
			}

			// A HashSet, so a property used several times in the expression is registered and
			// counted once.
			HashSet<string> propertyNames = new HashSet<string>();
			Type targetType = target.GetType();

			GetExpressionProperties( expression, targetType, propertyNames );

			foreach ( string propertyName in propertyNames )
			{
				this.AddObservedProperty( target, propertyName );
			}

			// Observed properties are registered before the rule is set; setting Rule then
			// computes the initial Value.
			this.Rule = expression.Compile();

			return propertyNames.Count;
		}

		/// <summary>
		/// Recalculates the converted rule function.  This recalculates the results of
		/// the rule definition.
		/// </summary>
		public void Recalculate()
		{
			// With no rule set, Value keeps whatever it last held.
			if ( this.Rule != null )
			{
				this.Value = this.Rule.Invoke();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="StateRule"/> is value.
		/// </summary>
		/// <value>
		///   <c>true</c> if value; otherwise, <c>false</c>.
		/// </value>
		public override bool Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				// Notify only on an actual change, so rules chained through AddStateValue
				// recalculate only when this value flips.
				if ( base.Value != value )
				{
					base.Value = value;
					OnPropertyChanged( "Value" );
				}
				
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing == true )
			{
				// Unsubscribe before Clear, since Clear drops the keys; there is one handler per
				// key, matching the single subscription made in AddObservedProperty.
				foreach ( INotifyPropertyChanged notifier in this.observedProperties.Keys )
				{
					notifier.PropertyChanged -= new PropertyChangedEventHandler( target_PropertyChanged );
				}

				this.observedProperties.Clear();

			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			this.Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Walks the rule's expression tree and collects the names of members whose ReflectedType
		/// equals the target's runtime type; for example, `this.IsLoggedIn &amp;&amp; this.Gender
		/// == Gender.Female` yields IsLoggedIn and Gender. Members of other types are skipped, and
		/// any node kind not listed throws NotImplementedException naming that node type.
		/// </summary>
		static void GetExpressionProperties( Expression exp, Type targetType, HashSet<string> propertyNames )
		{
			if ( exp == null )
			{
				return;
			}

			if ( exp is MemberExpression )
			{
				var memberExp = (MemberExpression) exp;

				if ( memberExp.Member.ReflectedType.Equals( targetType ) )
				{
					propertyNames.Add( memberExp.Member.Name );
				}
			}
			else if ( exp is UnaryExpression )
			{
				GetExpressionProperties( ( (UnaryExpression) exp ).Operand, targetType, propertyNames );
			}
			else if ( exp is BinaryExpression )
			{
				var binaryExp = (BinaryExpression) exp;
				GetExpressionProperties( binaryExp.Left, targetType, propertyNames );
				GetExpressionProperties( binaryExp.Right, targetType, propertyNames );
			}
			else if ( exp is ConditionalExpression )
			{
				var conditionalExp = (ConditionalExpression) exp;
				GetExpressionProperties( conditionalExp.Test, targetType, propertyNames );
				GetExpressionProperties( conditionalExp.IfTrue, targetType, propertyNames );
				GetExpressionProperties( conditionalExp.IfFalse, targetType, propertyNames );
			}
			else if ( exp is ConstantExpression )
			{
			}
			else if ( exp is MethodCallExpression )
			{
				var methodCall = (MethodCallExpression) exp;
				// Object is null for a static method call; the null check at the top returns
				// without collecting anything.
				GetExpressionProperties( methodCall.Object, targetType, propertyNames );

				foreach ( Expression p in methodCall.Arguments )
				{
					GetExpressionProperties( p, targetType, propertyNames );
				}

			}
			else if ( exp is Expression<Func<bool>> )
			{
				// Only a Func<bool> lambda, such as the root expression, is unwrapped; a lambda of
				// any other type falls through to the throw.
				var lambdaExp = (Expression<Func<bool>>) exp;
				GetExpressionProperties( lambdaExp.Body, targetType, propertyNames );
			}
			else
			{
				throw new NotImplementedException( exp.GetType().FullName );
			}
		}
	}
}
