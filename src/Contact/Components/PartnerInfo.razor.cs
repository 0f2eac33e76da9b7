/*
 * Lets the user search for partners and browse the matches, with a quick-search box on top, a
 * single-selection results grid in the middle and, below it, a contact component chosen at run
 * time. Search outcomes flow into PartnerFound or PartnersFound, and grid clicks flow into
 * PartnerInfoCollectionGrid_SelectedItemChanged. The grid's highlighted row is read back from
 * ViewModel.CurrentPartnerInfo on each render. The bottom component's type and parameters come
 * from GetContactComponentType and GetContactComponentParameters, which are called afresh every
 * time the tree is built, and nothing is rendered unless ViewModel.Model holds a
 * PartnerInfoCollection.
 */
using DevExpress.Blazor;
using AvalancheX.WasmClient.Components;
using AvalancheX.Data;
using BRATEREX.WebClient.Views.BELSADEX.Data;
using VECTONX.Library.Contact;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

/// <summary>
/// Koristeći <see cref="PartnerQuickSearch"/> komponentu koja omogućava pronalaženje nekog Partnera, te komponentu koja prikazuje osnovne podatke o Partneru, 
/// ova <see cref="PartnerInfo"/> komponenta omogućava korisniku pronalaženje, te prikaz pronađenih Partnera.
/// </summary>
[Authorize]
public class PartnerInfo : PartnerInfoBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// ViewModel is dereferenced directly, so it must be assigned before the first render. A
		// null or differently typed Model just yields empty output.
		if(ViewModel.Model is PartnerInfoCollection partnerInfoCollection)
		{
			// The layout has one column and three rows sized auto, 1fr and auto. The search box
			// and the contact component take their natural height, and the results grid gets all
			// the remaining space.
			__builder.OpenComponent<DxGridLayout>(0);
			__builder.AddComponentParameter(1, "RowSpacing", "1rem");
			__builder.AddAttribute(2, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutColumn>(3);
				__builder2.CloseComponent();
			}
			));
			__builder.AddAttribute(4, "Rows", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutRow>(5);
				__builder2.AddComponentParameter(6, "Height", "auto");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(7, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutRow>(8);
				__builder2.AddComponentParameter(9, "Height", "1fr");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(10, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutRow>(11);
				__builder2.AddComponentParameter(12, "Height", "auto");
				__builder2.CloseComponent();
			}
			));
			__builder.AddAttribute(13, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutItem>(14);
				__builder2.AddComponentParameter(15, "Column", 0);
				__builder2.AddComponentParameter(16, "Row", 0);
				__builder2.AddAttribute(17, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<PartnerQuickSearch>(18);
					// AllowedObjectTypes, AllowedRoles, NumIDExcludedList and SearchedText are
					// re-read from the base component on every render, so changing them there and
					// re-rendering updates the search box's parameters.
					__builder3.AddComponentParameter(19, "AllowedObjectTypes", AllowedObjectTypes);
					__builder3.AddComponentParameter(20, "AllowedRoles", AllowedRoles);
					__builder3.AddComponentParameter(21, "ClearTextIfNoResultFound", true);
					__builder3.AddComponentParameter(22, "IsInFilteringMode", true);
					__builder3.AddComponentParameter(23, "NumIDExcludedList", NumIDExcludedList);
					__builder3.AddComponentParameter(24, "SearchedText", SearchedText);
					// Two callbacks cover the two outcomes: ResultFound reports one match as ID,
					// type and name, while ResultsFound reports an array of IDs when several
					// partners match.
					__builder3.AddComponentParameter(25, "ResultFound", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<(int IDContact, int IDContactType, string ContactName)>(this, PartnerFound));
					__builder3.AddComponentParameter(26, "ResultsFound", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>(this, PartnersFound));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(27, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutItem>(28);
				__builder2.AddComponentParameter(29, "Column", 0);
				__builder2.AddComponentParameter(30, "Row", 1);
				__builder2.AddAttribute(31, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<DxGrid>(32);
					__builder3.AddComponentParameter(33, "Data", partnerInfoCollection);
					// Selection is one-way: the grid highlights whatever
					// ViewModel.CurrentPartnerInfo holds at render time and reports clicks through
					// SelectedDataItemChanged. That handler therefore has to update the view model
					// for a new selection to persist across re-renders.
					__builder3.AddComponentParameter(34, "SelectedDataItem", ViewModel.CurrentPartnerInfo);
					__builder3.AddComponentParameter(35, "AllowSelectRowByClick", true);
					__builder3.AddComponentParameter(36, "CssClass", "h-100");
					// Filter menu buttons are shown in the column headers at all times.
					__builder3.AddComponentParameter(37, "FilterMenuButtonDisplayMode", DevExpress.Blazor.GridFilterMenuButtonDisplayMode.Always);
					__builder3.AddComponentParameter(38, "SelectionMode", DevExpress.Blazor.GridSelectionMode.Single);
					__builder3.AddComponentParameter(39, "TextWrapEnabled", false);
					__builder3.AddComponentParameter(40, "VirtualScrollingEnabled", true);
					__builder3.AddComponentParameter(41, "CustomizeCellDisplayText", (System.Action<GridCustomizeCellDisplayTextEventArgs>)DxGridSupport.CustomizeCellDisplayText);
					// Cell text uses the shared DxGridSupport handler, but the filter menu is
					// customized by this component's own handler.
					__builder3.AddComponentParameter(42, "CustomizeFilterMenu", new System.Action<GridCustomizeFilterMenuEventArgs>(PartnerInfoCollectionGrid_CustomizeFilterMenu));
					__builder3.AddComponentParameter(43, "SelectedDataItemChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, PartnerInfoCollectionGrid_SelectedItemChanged));
					__builder3.AddAttribute(44, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
					{
						__builder4.OpenComponent<DxGridDataColumn>(45);
						// Each caption is looked up by the same string used as FieldName, so both
						// a column's header and its binding depend on that property name staying
						// in sync.
						__builder4.AddComponentParameter(46, "Caption", partnerInfoCollection.GetFriendlyName("IDObjectType"));
						__builder4.AddComponentParameter(47, "FieldName", "IDObjectType");
						__builder4.AddComponentParameter(48, "TextAlignment", DevExpress.Blazor.GridTextAlignment.Center);
						// The 20px width fits just the icon.
						__builder4.AddComponentParameter(49, "Width", "20px");
						__builder4.AddAttribute(50, "CellDisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)((PartnerInfoIDObjectTypeContext) =>
						{
							return (__builder5) =>
							{
								__builder5.OpenElement(51, "span");
								// The cell draws no text, only an empty span whose CSS class comes
								// from the ObjectTypeIconConverter singleton, which maps the
								// numeric object type to a class string. The unboxing cast needs
								// Value to be a boxed int, so a null or another numeric type
								// throws.
								__builder5.AddAttribute(52, "class", DataConverterBase<ObjectTypeIconConverter, int, string>.Instance.ConvertSource((int)PartnerInfoIDObjectTypeContext.Value));
								__builder5.CloseElement();
							};
						}
						));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(53, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(54);
						__builder4.AddComponentParameter(55, "Caption", partnerInfoCollection.GetFriendlyName("Name"));
						__builder4.AddComponentParameter(56, "FieldName", "Name");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(57, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(58);
						__builder4.AddComponentParameter(59, "Caption", partnerInfoCollection.GetFriendlyName("Street"));
						__builder4.AddComponentParameter(60, "FieldName", "Street");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(61, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(62);
						__builder4.AddComponentParameter(63, "Caption", partnerInfoCollection.GetFriendlyName("City"));
						__builder4.AddComponentParameter(64, "FieldName", "City");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(65, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(66);
						__builder4.AddComponentParameter(67, "Caption", partnerInfoCollection.GetFriendlyName("Zip"));
						__builder4.AddComponentParameter(68, "FieldName", "Zip");
						__builder4.AddComponentParameter(69, "Width", "75px");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(70, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(71);
						__builder4.AddComponentParameter(72, "Caption", partnerInfoCollection.GetFriendlyName("Phone"));
						__builder4.AddComponentParameter(73, "FieldName", "Phone");
						__builder4.AddComponentParameter(74, "Width", "150px");
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(75, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutItem>(76);
				__builder2.AddComponentParameter(77, "Column", 0);
				__builder2.AddComponentParameter(78, "Row", 2);
				__builder2.AddAttribute(79, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					// DynamicComponent instantiates whatever type GetContactComponentType returns
					// and passes it the dictionary from GetContactComponentParameters as its
					// parameters. That type must not be null, and every key must name a parameter
					// on it, or rendering fails.
					__builder3.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(80);
					__builder3.AddComponentParameter(81, "Type", GetContactComponentType());
					__builder3.AddComponentParameter(82, "Parameters", GetContactComponentParameters());
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
			}
			));
			__builder.CloseComponent();
		}
	}
}
