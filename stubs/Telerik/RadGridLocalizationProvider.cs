// Stand-in for Telerik UI for WinForms grid localization (Telerik.WinControls.GridView), which no
// registry serves. It holds only what SerbianRadGridLocalizationProvider uses.
namespace Telerik.WinControls.UI.Localization
{
    /// <summary>
    /// Base provider of the grid's texts. The grid asks only the instance set as CurrentProvider.
    /// </summary>
    public class RadGridLocalizationProvider
    {
        public static RadGridLocalizationProvider CurrentProvider { get; set; } = new RadGridLocalizationProvider();

        /// <summary>
        /// The base provider has no texts of its own and answers with the id.
        /// </summary>
        public virtual string GetLocalizedString(string id)
        {
            // Returns the id itself for every id, so any id the Serbian subclass does not override
            // comes back as its constant's name. In Telerik, the base provider instead returns the
            // grid's default English texts for the ids it knows.
            return id;
        }
    }
}

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Ids of the grid's texts; each constant holds its own name.
    /// </summary>
    public class RadGridStringId
    {
        public const string FilterFunctionsBetween = "FilterFunctionsBetween";
        public const string FilterFunctionContains = "FilterFunctionContains";
        public const string FilterFunctionDoesNotContain = "FilterFunctionDoesNotContain";
        public const string FilterFunctionEndsWith = "FilterFunctionEndsWith";
        public const string FilterFunctionEqualTo = "FilterFunctionEqualTo";
        public const string FilterFunctionGreaterThan = "FilterFunctionGreaterThan";
        public const string FilterFunctionGreaterThanOrEqualTo = "FilterFunctionGreaterThanOrEqualTo";
        public const string FilterFunctionIsEmpty = "FilterFunctionIsEmpty";
        public const string FilterFunctionIsNull = "FilterFunctionIsNull";
        public const string FilterFunctionLessThan = "FilterFunctionLessThan";
        public const string FilterFunctionLessThanOrEqualTo = "FilterFunctionLessThanOrEqualTo";
        public const string FilterFunctionNoFilter = "FilterFunctionNoFilter";
        public const string FilterFunctionNotBetween = "FilterFunctionNotBetween";
        public const string FilterFunctionNotEqualTo = "FilterFunctionNotEqualTo";
        public const string FilterFunctionNotIsEmpty = "FilterFunctionNotIsEmpty";
        public const string FilterFunctionNotIsNull = "FilterFunctionNotIsNull";
        public const string FilterFunctionStartsWith = "FilterFunctionStartsWith";
        public const string FilterFunctionsCustom = "FilterFunctionsCustom";
        public const string FilterOperatorBetween = "FilterOperatorBetween";
        public const string FilterOperatorContains = "FilterOperatorContains";
        public const string FilterOperatorDoesNotContain = "FilterOperatorDoesNotContain";
        public const string FilterOperatorEndsWith = "FilterOperatorEndsWith";
        public const string FilterOperatorEqualTo = "FilterOperatorEqualTo";
        public const string FilterOperatorGreaterThan = "FilterOperatorGreaterThan";
        public const string FilterOperatorGreaterThanOrEqualTo = "FilterOperatorGreaterThanOrEqualTo";
        public const string FilterOperatorIsEmpty = "FilterOperatorIsEmpty";
        public const string FilterOperatorIsNull = "FilterOperatorIsNull";
        public const string FilterOperatorLessThan = "FilterOperatorLessThan";
        public const string FilterOperatorLessThanOrEqualTo = "FilterOperatorLessThanOrEqualTo";
        public const string FilterOperatorNoFilter = "FilterOperatorNoFilter";
        public const string FilterOperatorNotBetween = "FilterOperatorNotBetween";
        public const string FilterOperatorNotEqualTo = "FilterOperatorNotEqualTo";
        public const string FilterOperatorNotIsEmpty = "FilterOperatorNotIsEmpty";
        public const string FilterOperatorNotIsNull = "FilterOperatorNotIsNull";
        public const string FilterOperatorStartsWith = "FilterOperatorStartsWith";
        public const string FilterOperatorIsLike = "FilterOperatorIsLike";
        public const string FilterOperatorNotIsLike = "FilterOperatorNotIsLike";
        public const string FilterOperatorIsContainedIn = "FilterOperatorIsContainedIn";
        public const string FilterOperatorNotIsContainedIn = "FilterOperatorNotIsContainedIn";
        public const string FilterOperatorCustom = "FilterOperatorCustom";
        public const string CustomFilterMenuItem = "CustomFilterMenuItem";
        public const string CustomFilterDialogCaption = "CustomFilterDialogCaption";
        public const string CustomFilterDialogLabel = "CustomFilterDialogLabel";
        public const string CustomFilterDialogRbAnd = "CustomFilterDialogRbAnd";
        public const string CustomFilterDialogRbOr = "CustomFilterDialogRbOr";
        public const string CustomFilterDialogBtnOk = "CustomFilterDialogBtnOk";
        public const string CustomFilterDialogBtnCancel = "CustomFilterDialogBtnCancel";
        public const string CustomFilterDialogCheckBoxNot = "CustomFilterDialogCheckBoxNot";
        public const string CustomFilterDialogTrue = "CustomFilterDialogTrue";
        public const string CustomFilterDialogFalse = "CustomFilterDialogFalse";
        public const string FilterMenuAvailableFilters = "FilterMenuAvailableFilters";
        public const string FilterMenuSearchBoxText = "FilterMenuSearchBoxText";
        public const string FilterMenuClearFilters = "FilterMenuClearFilters";
        public const string FilterMenuButtonOK = "FilterMenuButtonOK";
        public const string FilterMenuButtonCancel = "FilterMenuButtonCancel";
        public const string FilterMenuSelectionAll = "FilterMenuSelectionAll";
        public const string FilterMenuSelectionAllSearched = "FilterMenuSelectionAllSearched";
        public const string FilterMenuSelectionNull = "FilterMenuSelectionNull";
        public const string FilterMenuSelectionNotNull = "FilterMenuSelectionNotNull";
        public const string FilterLogicalOperatorAnd = "FilterLogicalOperatorAnd";
        public const string FilterLogicalOperatorOr = "FilterLogicalOperatorOr";
        public const string FilterCompositeNotOperator = "FilterCompositeNotOperator";
        public const string DeleteRowMenuItem = "DeleteRowMenuItem";
        public const string SortAscendingMenuItem = "SortAscendingMenuItem";
        public const string SortDescendingMenuItem = "SortDescendingMenuItem";
        public const string ClearSortingMenuItem = "ClearSortingMenuItem";
        public const string ConditionalFormattingMenuItem = "ConditionalFormattingMenuItem";
        public const string GroupByThisColumnMenuItem = "GroupByThisColumnMenuItem";
        public const string UngroupThisColumn = "UngroupThisColumn";
        public const string ColumnChooserMenuItem = "ColumnChooserMenuItem";
        public const string HideMenuItem = "HideMenuItem";
        public const string UnpinMenuItem = "UnpinMenuItem";
        public const string UnpinRowMenuItem = "UnpinRowMenuItem";
        public const string PinMenuItem = "PinMenuItem";
        public const string PinAtLeftMenuItem = "PinAtLeftMenuItem";
        public const string PinAtRightMenuItem = "PinAtRightMenuItem";
        public const string PinAtBottomMenuItem = "PinAtBottomMenuItem";
        public const string PinAtTopMenuItem = "PinAtTopMenuItem";
        public const string BestFitMenuItem = "BestFitMenuItem";
        public const string PasteMenuItem = "PasteMenuItem";
        public const string EditMenuItem = "EditMenuItem";
        public const string ClearValueMenuItem = "ClearValueMenuItem";
        public const string CopyMenuItem = "CopyMenuItem";
        public const string AddNewRowString = "AddNewRowString";
        public const string ColumnChooserFormCaption = "ColumnChooserFormCaption";
        public const string ColumnChooserFormMessage = "ColumnChooserFormMessage";
        public const string GroupingPanelDefaultMessage = "GroupingPanelDefaultMessage";
        public const string GroupingPanelHeader = "GroupingPanelHeader";
        public const string NoDataText = "NoDataText";
        public const string CompositeFilterFormErrorCaption = "CompositeFilterFormErrorCaption";
    }
}
