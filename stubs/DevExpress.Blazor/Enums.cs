// Stand-in for the DevExpress Blazor UI suite: the enumerations (and the popup context) its callers name.
namespace DevExpress.Blazor;

/// <summary>
/// The DevExpress BindValueMode also has OnDelayedInput, which this stub leaves out.
/// </summary>
public enum BindValueMode { OnLostFocus, OnInput }
public enum GridFilterMenuButtonDisplayMode { Default, Never, Always, CheckedItemsAndButton }
public enum GridUnboundColumnType { Object, String, Integer, Decimal, DateTime, Boolean }
public enum GridElementType { HeaderRow, DataRow, DataCell, GroupRow }
public enum GridSelectionMode { Single, Multiple }
public enum Orientation { Horizontal, Vertical }
public enum GridColumnSortOrder { None, Ascending, Descending }
public enum DropDownWidthMode { ContentOrEditorWidth, EditorWidth, ContentWidth }
public enum ListBoxSelectionMode { None, Single, Multiple }
public enum GridTextAlignment { Auto, Left, Center, Right }
public enum MaskMode { Auto, RegEx }
public enum ToolbarItemAlignment { Left, Right }
public enum GridEditMode { EditForm, EditRow, EditCell }
public enum GridSummaryItemType { Sum, Min, Max, Avg, Count, Custom }
public enum GridCustomSummaryStage { Start, Calculate, Finalize }
public enum ToolbarRenderStyleMode { Contained, Plain }
public enum SizeMode { Small, Medium, Large }
public enum ButtonRenderStyle { Primary, Secondary, Danger, Tertiary }
public enum ButtonRenderStyleMode { Contained, Outline }
public enum ListSearchMode { Default, AutoSearch }
public enum EditorButtonPosition { Left, Right }

/// <summary>What a popup hands the templates of its parts.</summary>
public interface IPopupElementInfo { }
