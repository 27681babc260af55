/*
 * Supplies Serbian display text for a Telerik RadGrid: the grid looks up each piece of UI text by
 * an id, and GetLocalizedString answers with a fixed string chosen by one switch statement. There
 * is no state, so calls can come in any order and any number of times. Most ids are
 * RadGridStringId constants, while the conditional-formatting dialog uses plain literal keys, many
 * of which are mapped back to their own English text. Any id the switch does not list gets an
 * empty string.
 */
using System.Linq;

namespace MSW2s.Localization
{
    /// <summary>
    /// Subclasses the grid localization provider and overrides only the string lookup, so every
    /// text the grid requests passes through the single switch below.
    /// </summary>
    public class SerbianRadGridLocalizationProvider : Telerik.WinControls.UI.Localization.RadGridLocalizationProvider
    {
        /// <summary>
        /// Maps a string id to its display text through one switch on the id. Each case returns
        /// directly, so there is no fall-through and no shared work between cases. A null id
        /// matches no case label, because none of them is null, so it reaches the final return like
        /// any unknown id.
        /// </summary>
        public override string GetLocalizedString(string id)
        {
            // C# requires every case label to be a distinct compile-time string constant. Adding a
            // case whose RadGridStringId constant has the same value as an existing label
            // therefore stops the build. Two different ids may still return the same text:
            // FilterFunctionsBetween and FilterOperatorBetween both give "Između".
            switch (id)
            {
                // The FilterFunction* group returns phrases with spaces, for example "Veće od ili
                // jednako". Its @"..." verbatim literals take no escape sequences, so any
                // character is written exactly as it appears between the quotes.
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionsBetween:
                    return @"Između";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionContains:
                    return @"Sadrži";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionDoesNotContain:
                    return @"Ne sadrži";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionEndsWith:
                    return @"Završava se sa";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionEqualTo:
                    return @"Jednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionGreaterThan:
                    return @"Veće od";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionGreaterThanOrEqualTo:
                    return @"Veće od ili jednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionIsEmpty:
                    return @"Je prazno";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionIsNull:
                    return @"Je null";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionLessThan:
                    return @"Manje od";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionLessThanOrEqualTo:
                    return @"Manje od ili jednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionNoFilter:
                    return @"Bez filtera";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionNotBetween:
                    return @"Nije između";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionNotEqualTo:
                    return @"Nije jednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionNotIsEmpty:
                    return @"Nije prazno";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionNotIsNull:
                    return @"Nije null";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionStartsWith:
                    return @"Počinje sa";
                case Telerik.WinControls.UI.RadGridStringId.FilterFunctionsCustom:
                    return @"Prilagođen";
                // The FilterOperator* group returns the same ideas as single run-together words:
                // FilterOperatorGreaterThanOrEqualTo gives "VećeOdIliJednako", while the matching
                // function id gives "Veće od ili jednako". Keep each pair in step when changing
                // one of them.
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorBetween:
                    return @"Između";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorContains:
                    return @"Sadrži";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorDoesNotContain:
                    return @"NeSadrži";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorEndsWith:
                    return @"ZavršavaSa";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorEqualTo:
                    return @"Jednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorGreaterThan:
                    return @"VećeOd";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorGreaterThanOrEqualTo:
                    return @"VećeOdIliJednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorIsEmpty:
                    return @"JePrazno";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorIsNull:
                    return @"JeNull";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorLessThan:
                    return @"ManjeOd";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorLessThanOrEqualTo:
                    return @"ManjeOdIliJednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNoFilter:
                    return @"BezFiltera";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotBetween:
                    return @"NijeIzmeđu";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotEqualTo:
                    return @"NijeJednako";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotIsEmpty:
                    return @"NijePrazno";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotIsNull:
                    return @"NijeNull";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorStartsWith:
                    return @"PočinjeSa";
                // The like and contained-in operators appear only in the operator group; no
                // FilterFunction* case is listed for them. A function-group request for them
                // therefore falls through to the empty-string return.
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorIsLike:
                    return @"Kao";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotIsLike:
                    return @"NijeKao";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorIsContainedIn:
                    return @"SadržanoU";
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorNotIsContainedIn:
                    return @"NijeSadržanoU";
                // FilterOperatorCustom and CustomFilterMenuItem both return the English word
                // "Custom". FilterFunctionsCustom, by contrast, returns the Serbian "Prilagođen",
                // so the custom filter is labelled differently depending on which id the grid asks
                // for.
                case Telerik.WinControls.UI.RadGridStringId.FilterOperatorCustom:
                    return @"Custom";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterMenuItem:
                    return @"Custom";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogCaption:
                    return @"Filter Prozor";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogLabel:
                    return @"Prikaži redove gde:";
                // The custom filter dialog ids cover its caption, its label, the And/Or radio
                // buttons, the OK/Cancel buttons, the Not checkbox and the true/false texts. "I"
                // and "Ili" are the And/Or choices here, while the logical-operator ids further
                // down return "I" and the upper-case "ILI".
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogRbAnd:
                    return @"I";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogRbOr:
                    return @"Ili";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogBtnOk:
                    return @"OK";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogBtnCancel:
                    return @"Otkaži";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogCheckBoxNot:
                    return @"Nije";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogTrue:
                    return @"Tačno";
                case Telerik.WinControls.UI.RadGridStringId.CustomFilterDialogFalse:
                    return @"NeTačno";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuAvailableFilters:
                    return @"Dostupni Filteri";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuSearchBoxText:
                    return @"Traži...";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuClearFilters:
                    return @"Poništi Filter";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuButtonOK:
                    return @"OK";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuButtonCancel:
                    return @"Otkaži";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuSelectionAll:
                    return @"Sve";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuSelectionAllSearched:
                    return @"Svi Rezultati Pretrage";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuSelectionNull:
                    return @"Null";
                case Telerik.WinControls.UI.RadGridStringId.FilterMenuSelectionNotNull:
                    return @"Nije Null";
                case Telerik.WinControls.UI.RadGridStringId.FilterLogicalOperatorAnd:
                    return @"I";
                case Telerik.WinControls.UI.RadGridStringId.FilterLogicalOperatorOr:
                    return @"ILI";
                case Telerik.WinControls.UI.RadGridStringId.FilterCompositeNotOperator:
                    return @"NE";
                // context menu
                case Telerik.WinControls.UI.RadGridStringId.DeleteRowMenuItem:
                    // Context-menu ids cover row deletion, sorting, grouping, pinning, column
                    // hiding, best fit, clipboard actions and editing. Each is a separate case, so
                    // removing one makes that menu item show an empty string rather than any
                    // default text.
                    return @"Briši red";
                case Telerik.WinControls.UI.RadGridStringId.SortAscendingMenuItem:
                    return @"Sortiraj rastuće";
                case Telerik.WinControls.UI.RadGridStringId.SortDescendingMenuItem:
                    return @"Sortiraj opadajuće";
                case Telerik.WinControls.UI.RadGridStringId.ClearSortingMenuItem:
                    return @"Otkaži Sortiranje";
                case Telerik.WinControls.UI.RadGridStringId.ConditionalFormattingMenuItem:
                    return @"Uslovno Formatiranje";
                case Telerik.WinControls.UI.RadGridStringId.GroupByThisColumnMenuItem:
                    return @"Grupiši po ovoj koloni";
                case Telerik.WinControls.UI.RadGridStringId.UngroupThisColumn:
                    return @"Ukloni ovu kolonu iz grupe";
                case Telerik.WinControls.UI.RadGridStringId.ColumnChooserMenuItem:
                    return @"Odabir Kolona";
                case Telerik.WinControls.UI.RadGridStringId.HideMenuItem:
                    return @"Sakrij Kolonu";
                case Telerik.WinControls.UI.RadGridStringId.UnpinMenuItem:
                    return @"Otkači Kolonu";
                case Telerik.WinControls.UI.RadGridStringId.UnpinRowMenuItem:
                    return @"Otkači Red";
                case Telerik.WinControls.UI.RadGridStringId.PinMenuItem:
                    return @"Prikačeno?";
                case Telerik.WinControls.UI.RadGridStringId.PinAtLeftMenuItem:
                    return @"Prikači levo";
                case Telerik.WinControls.UI.RadGridStringId.PinAtRightMenuItem:
                    return @"Prikači desno";
                case Telerik.WinControls.UI.RadGridStringId.PinAtBottomMenuItem:
                    return @"Prikači na dno";
                case Telerik.WinControls.UI.RadGridStringId.PinAtTopMenuItem:
                    return @"Prikači na vrh";
                case Telerik.WinControls.UI.RadGridStringId.BestFitMenuItem:
                    return @"Upasuj";
                case Telerik.WinControls.UI.RadGridStringId.PasteMenuItem:
                    return @"Nalepi";
                case Telerik.WinControls.UI.RadGridStringId.EditMenuItem:
                    return @"Izmeni";
                case Telerik.WinControls.UI.RadGridStringId.ClearValueMenuItem:
                    return @"Poništi Vrednost";
                case Telerik.WinControls.UI.RadGridStringId.CopyMenuItem:
                    return @"Kopiraj";
                case Telerik.WinControls.UI.RadGridStringId.AddNewRowString:
                    // The new-row prompt is the text for the grid's add-new-row line. It is the
                    // last RadGridStringId constant before the switch moves to literal keys.
                    return @"Klikni ovde da bi dodao novi red";
                // ConditionalFormattingDialog
                case "ConditionalFormattingCaption":
                    // From this group on, the case labels are plain string literals instead of
                    // RadGridStringId constants. A misspelled key still compiles, but it silently
                    // never matches and falls through to an empty string. Most of these dialog
                    // texts stay in English; only Cancel ("Otkaži"), Apply ("Primeni") and part of
                    // the rule-name label are Serbian.
                    return "Conditional Formatting Rules Manager";
                case "ConditionalFormattingLblColumn":
                    return "Format only cells with";
                case "ConditionalFormattingLblName":
                    return "Rule naziv:";
                case "ConditionalFormattingLblType":
                    return "Cell value:";
                case "ConditionalFormattingLblValue1":
                    return "Value 1:";
                case "ConditionalFormattingLblValue2":
                    return "Value 2:";
                case "ConditionalFormattingGrpConditions":
                    return "Rules";
                case "ConditionalFormattingGrpProperties":
                    return "Rule Properties";
                case "ConditionalFormattingChkApplyToRow":
                    return "Apply this rule to entire row";
                case "ConditionalFormattingBtnAdd":
                    return "Add new rule";
                case "ConditionalFormattingBtnRemove":
                    return "Remove selected rule";
                case "ConditionalFormattingBtnOK":
                    return "OK";
                case "ConditionalFormattingBtnCancel":
                    return "Otkaži";
                case "ConditionalFormattingBtnApply":
                    return "Primeni";
                // These keys are the display text itself, and each case returns the same string it
                // receives. For example, "contains [Value1]" returns "contains [Value1]". The
                // cases still matter: without them the fallback would turn each of these labels
                // into an empty string.
                case "Rule applies on:":
                    return "Rule applies on:";
                case "[Choose one]":
                    return "[Choose one]";
                case "equals to [Value1]":
                    return "equals to [Value1]";
                case "is not equal to [Value1]":
                    return "is not equal to [Value1]";
                case "starts with [Value1]":
                    return "starts with [Value1]";
                case "ends with [Value1]":
                    return "ends with [Value1]";
                case "contains [Value1]":
                    return "contains [Value1]";
                case "does not contain [Value1]":
                    return "does not contain [Value1]";
                case "is greater than [Value1]":
                    return "is greater than [Value1]";
                case "is greater than or equal [Value1]":
                    return "is greater than or equal [Value1]";
                case "is less than [Value1]":
                    return "is less than [Value1]";
                case "is less than or equal to [Value1]":
                    return "is less than or equal to [Value1]";
                case "is between [Value1] and [Value2]":
                    return "is between [Value1] and [Value2]";
                case "is not between [Value1] and [Value1]":
                    return "is not between [Value1] and [Value1]";
                // Constant and literal labels can share one switch because all of them are
                // strings. The remaining cases return to RadGridStringId constants for the column
                // chooser, the grouping panel, the empty-grid message and the filter error
                // caption.
                case Telerik.WinControls.UI.RadGridStringId.ColumnChooserFormCaption:
                    return "Odabir kolona";
                case Telerik.WinControls.UI.RadGridStringId.ColumnChooserFormMessage:
                    // This literal is not verbatim, so each \n becomes a real newline and the
                    // message shows as three lines. In the @"..." literals above, the same \n
                    // would appear as a backslash followed by n.
                    return "Drag a column header from the\ngrid here to remove it from\nthe current view.";
                case Telerik.WinControls.UI.RadGridStringId.GroupingPanelDefaultMessage:
                    // The grouping panel text is the hint shown before any column has been dropped
                    // there, and GroupingPanelHeader is the label in front of the grouped columns.
                    // The two ids are separate, so each can be changed alone.
                    return "Ovde dovuci kolonu po kojoj želiš da grupišeš podatke.";
                case Telerik.WinControls.UI.RadGridStringId.GroupingPanelHeader:
                    return "Grupiši po:";
                case Telerik.WinControls.UI.RadGridStringId.NoDataText:
                    // NoDataText is the message for a grid with no rows to show. Like every case
                    // here, it returns a fixed string and is not formatted with any runtime value.
                    return "Nema podataka za prikaz.";
                case Telerik.WinControls.UI.RadGridStringId.CompositeFilterFormErrorCaption:
                    return "Greška pri filtriranju.";
            }
            // Reached for any id with no case above, including null. It returns an empty string
            // rather than calling the base provider. For example, a RadGridStringId constant that
            // is not listed, or a misspelled literal key, ends up as blank text in the grid.
            return string.Empty;
        }
    }
}
