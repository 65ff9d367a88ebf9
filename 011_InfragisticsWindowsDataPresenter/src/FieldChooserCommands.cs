/*
 * Defines the field chooser's routed commands and their keys: Space triggers ToggleVisibility, and
 * Escape triggers Stop, which reuses the framework's ApplicationCommands.Stop. The static
 * constructor first creates the commands and then passes wrappers built from them to Initialize.
 * LoadCommands has an empty body, and calling it only forces that static constructor to run.
 * ProcessKeyboardInput passes a key event to the base handling only when keyboard focus shares the
 * chooser's focus scope.
 */
#region Using directives

using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using Infragistics.Windows.Commands;


#endregion // Using directives

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Commands related to the <see cref="FieldChooser"/>.
	/// </summary>
	public class FieldChooserCommands : Commands<FieldChooser>
	{
		#region AllCtrlShiftModifiers

		private const ModifierKeys AllCtrlShiftModifiers = ModifierKeys.Control | ModifierKeys.Shift;

		#endregion // AllCtrlShiftModifiers

		#region Member Variables

		/// <summary>
		/// Backing field for Instance, created on first read and then reused.
		/// </summary>
		private static FieldChooserCommands g_instance;

		#endregion // Member Variables
	  
		#region Command Definitions

		/// <summary>
		/// Toggles the visibility of the item associated with the selected header.
		/// </summary>
		/// <seealso cref="DataPresenterCommands.ToggleVisibility"/>
		public static readonly RoutedCommand ToggleVisibility;
		/// <summary>
		/// Stops the current drag operation.
		/// </summary>
		/// <seealso cref="System.Windows.Input.ApplicationCommands.Stop"/>
		public static readonly RoutedCommand Stop;

		#endregion // Command Definitions

		#region GetCommandWrappers

		private static CommandWrapper[] GetCommandWrappers()
		{
		
		
			// Each wrapper binds one command to a single unmodified key, so Space or Escape
			// pressed with Ctrl, Shift or Alt does not match these gestures.
			return new CommandWrapper[]
			{
				new CommandWrapper(ToggleVisibility, 0L, 1L, 
					new InputGestureCollection(new KeyGesture[] {
						new KeyGesture(Key.Space) })),


				new CommandWrapper(Stop, 0L, 4L, 
					new InputGestureCollection(new KeyGesture[] {
						new KeyGesture(Key.Escape)}))
			};
		}

		#endregion //GetCommandWrappers

		#region Constructor

		/// <summary>
		/// The command fields must be assigned before GetCommandWrappers runs, because the wrappers
		/// read the fields when they are built, and static readonly fields are still null until
		/// these assignments.
		/// </summary>
		static FieldChooserCommands()
		{
			// Create the command definition.
			//
			FieldChooserCommands.ToggleVisibility			= new IGRoutedCommand("ToggleVisibility", typeof(FieldChooserCommands), 0L, 1L);
			// Stop is not a new IGRoutedCommand but the same object as ApplicationCommands.Stop,
			// so anything bound to that framework command also answers to this field.
			FieldChooserCommands.Stop = ApplicationCommands.Stop;

			// Create the command wrappers.
			//
			FieldChooserCommands.Initialize(FieldChooserCommands.GetCommandWrappers());
		}

		#endregion Constructor

		#region LoadCommands

		/// <summary>
		/// Static method that causes the static constructor to be called.
		/// </summary>
		public static void LoadCommands()
		{
		}

		#endregion LoadCommands

		#region Instance
		internal static FieldChooserCommands Instance
		{
			get
			{
				// Every later call returns the first instance created here.
				if (FieldChooserCommands.g_instance == null)
					FieldChooserCommands.g_instance = new FieldChooserCommands();

				return FieldChooserCommands.g_instance;
			}
		}
		#endregion //Instance

		#region CreateGestureCombinations
		private static InputGestureCollection CreateGestureCombinations( Key key, ModifierKeys modifiers )
		{
			InputGestureCollection gestures = new InputGestureCollection();
			
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Control | ModifierKeys.Shift);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Shift);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Shift);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Control);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.Alt);
			FieldChooserCommands.AddGesture(gestures, key, modifiers, ModifierKeys.None);

			return gestures;
		}

		private static void AddGesture(


			InputGestureCollection	gestures,
			Key						key, 
			ModifierKeys			gestureModifiers, 
			ModifierKeys			modifierToCheck)
		{
			if ((gestureModifiers & modifierToCheck) == modifierToCheck)
				gestures.Add(new KeyGesture(key, modifierToCheck));		
		}
		#endregion //CreateGestureCombinations

		#region ProcessKeyboardInput


		// When field chooser is used as a popup its not a visual child
		// so we need to check it's FocusScope
		/// <summary>
		/// Overridden. Called to check to see if the key event specifies te command.
		/// If it does then the command is targeted.
		/// </summary>
		/// <param name="e">The event args providing info about the key event.</param>
		/// <param name="commandHost">Object that contains the command that is the source of the event.</param> 
		public override bool ProcessKeyboardInput(KeyEventArgs e, ICommandHost commandHost)
		{
			// If the host is not a FieldChooser, the cast yields null, the focus-scope test is
			// skipped and the base class alone decides.
			FieldChooser fieldChooser = commandHost as FieldChooser;

			// A popup chooser is not a visual child of the grid, so focus is compared by scope.
			// For example, if focus sits in the grid's window while the chooser is a popup with
			// its own scope, Space returns false here. If nothing has focus, or the focused
			// element is not a DependencyObject, the check does not apply.
			if (fieldChooser != null &&
				Keyboard.FocusedElement is DependencyObject &&
				FocusManager.GetFocusScope((DependencyObject)Keyboard.FocusedElement) != FocusManager.GetFocusScope(fieldChooser))
			{
				return false;
			}

			return base.ProcessKeyboardInput(e, commandHost);
		}
		#endregion //ProcessKeyboardInput
	}
}
