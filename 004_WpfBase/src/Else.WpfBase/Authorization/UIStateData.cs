/*
 * Holds one key with its UIState and the behaviors registered under that key. ApplyUIState pushes
 * the state onto each live behavior's associated object while its key still matches, and drops
 * behaviors that fail this check. AddUIStateBehavior ignores duplicates.
 */
using System;
using System.Collections.Generic;

namespace Else.WpfBase.Authorization
{
	/// <summary>
	/// Holds the data to apply all UIState for a given key
	/// </summary>
	class UIStateData
	{
		UIState uiState;
		List<UIStateBehavior> uiStateBehaviors = new List<UIStateBehavior>();
		public UIStateData( string key )
		{
			if ( string.IsNullOrEmpty( key ) )
			{
				throw new ArgumentNullException( "key" );
			}

			this.Key = key;
			this.uiState = new UIState();
		}

		public string Key { get; set; }
		
		public UIState UIState
		{
			get
			{
				return uiState;
			}
		}

		public void AddUIStateBehavior( UIStateBehavior pb )
		{
			if ( !uiStateBehaviors.Contains( pb ) )
			{
				uiStateBehaviors.Add( pb );
			}
		}

		public void ApplyUIState()
		{
			List<int> deadBehaviors = new List<int>();
			for ( int i = 0; i < uiStateBehaviors.Count; i++ )
			{
				UIStateBehavior uiStateBehavior = uiStateBehaviors[ i ];
				// A behavior whose object has died, or whose key now differs from this one, is
				// marked for removal rather than applied.
				if ( uiStateBehavior.AssociatedObjectIsAlive == true && this.Key.Equals( UIStateBehavior.GetKey( uiStateBehavior.AssociatedObject ) ) )
				{
					this.UIState.Apply( uiStateBehavior.AssociatedObject );
				}
				else
				{
					deadBehaviors.Add( i );
				}
			}

			// Indices are removed from last to first so each removal leaves the remaining recorded
			// indices valid.
			for ( int i = deadBehaviors.Count - 1; i >= 0; i-- )
			{
				uiStateBehaviors.RemoveAt( deadBehaviors[ i ] );
			}
			
		}
	}
}
