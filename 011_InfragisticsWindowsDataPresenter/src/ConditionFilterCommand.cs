using System;
using System.Windows;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Command class that will apply custom filters to a specified <see cref="Field"/>.
    /// </summary>
	/// <seealso cref="ExecuteCommandsAction"/>
    /// <seealso cref="ToggleRecordFilterCommand"/>
    /// <seealso cref="ExecuteRecordFilterCommand"/>
    /// <seealso cref="DataRecordsFilteringEventArgs"/>
    public class ConditionFilterCommand : RecordFilterCommandBase
    {
        #region Member Variables

        private Infragistics.Windows.Controls.ICondition _condition;

        #endregion //Member Variables	
    
        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="ConditionFilterCommand"/> instance.
        /// </summary>
        public ConditionFilterCommand()
        {
            // By default the command is available with no Condition set, because the custom filter
            // dialog can be shown instead.
            this.ShowCustomFilterDialog = true;
        }

        #endregion //Constructor 

        #region Base class overrides
        
        #region CanExecute
        
        /// <summary>
        /// Determines if the command can be executed against the specified <see cref="Field"/>.
        /// </summary>
        /// <param name="field">The field on which the condition filter will be applied.</param>
        /// <param name="rm">The associated <see cref="RecordManager"/>.</param>
        /// <returns>True if the command can be executed; otherwise false.</returns>
        protected override bool CanExecute(Field field, RecordManager rm)
        {
            // do the base class check
            if (false == base.CanExecute(field, rm))
                return false;

            // if no condition has been specified and it won't show the custom dialog, check
            // to ensure there is a RecordFilter that has conditions and therefore will open
            // the custom filter dialog if necessary
            if (null == this._condition && false == this.ShowCustomFilterDialog)
            {
                // The filters are resolved for the field's owner, so this can be null when that
                // area has no record filters; that case makes the command unavailable.
                RecordFilterCollection filters = rm.GetRecordFiltersResolved(field.Owner);

                // no record filters at all for this area
                if (null == filters)
                    return false;

                // The false argument looks the filter up without creating one, so checking
                // availability does not add an empty filter for the field.
                RecordFilter filter = filters.GetItem(field, false);
                if (null == filter || false == filter.HasConditions)
                    return false;
            }

            // A set Condition or an enabled dialog is enough here, beyond the base class check.
            return true;
        }

        #endregion //CanExecute

        #region GetCondition
        
        /// <summary>
        /// Returns the condition for the specified field.
        /// </summary>
        /// <param name="field">The field for which a condition is required.</param>
        /// <param name="recordManager">The associated <see cref="RecordManager"/>.</param>
        /// <returns>The condition for the specified field or null if no condition has been set.</returns>
        /// <seealso cref="RecordFilter.HasConditions"/>
        /// <seealso cref="Infragistics.Windows.Controls.ICondition"/>
        /// <seealso cref="Field.FilterOperand"/>
        /// <seealso cref="Field.FilterOperator"/>
        protected override Infragistics.Windows.Controls.ICondition GetCondition(Field field, RecordManager recordManager)
        {
            // A null condition is passed through unchanged rather than cloned.
            if (null == this._condition)
                return null;

            // Each call returns a fresh clone, so the filter never holds the instance stored in
            // Condition, and later changes to one do not reach the other. The cast to ICloneable
            // throws if the assigned condition does not implement it.
            return ((ICloneable)this._condition).Clone() as Infragistics.Windows.Controls.ICondition;
        }

        #endregion //GetCondition

        #endregion //Base class overrides

        #region Properties

        #region Public Properties

        #region Condition

        /// <summary>
        /// Gets/sets the condition that will be set on the filter.
        /// </summary>
        /// <seealso cref="Infragistics.Windows.Controls.ICondition"/>
        public Infragistics.Windows.Controls.ICondition Condition
        {
            get { return this._condition; }
            set
            {
                // SetField stores the value through the base class helper under the "Condition"
                // name; CanExecute reads the field directly, so availability follows the latest
                // assignment.
                this.SetField(ref this._condition, value, "Condition");
            }
        }

        #endregion Condition

        #endregion //Public Properties	
	
        #endregion //Properties	
    }
}
