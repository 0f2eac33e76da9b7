/*
 * Offers a print button for one object and opens a report viewer with the chosen template. After
 * initialization loads the `ObjectTypePrintX` dial, each parameter update rebuilds the template
 * list, but only when `IDObjectType` changes. The list keeps that type's entries, ordered by
 * `IsDefault` descending and then by `Name`. A name such as `ID:Invoice` is shown as resource
 * string `tInvoice`; a bare `ID:` is kept as is. The first entry becomes the selected template,
 * and the click handler passes it with `IDObject` to the viewer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Components;
using AvalancheX.Tools;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using VECTONX.Library.Core;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Common.Components;

public class PrintBoxBase : ComponentBase
{
	private ObjectTypePrintDial _objectTypePrintDial;

	[Parameter]
	public bool CanPrint { get; set; }

	[Parameter]
	public int IDObject { get; set; } = int.MinValue;

	[Parameter]
	public int IDObjectType { get; set; } = int.MinValue;

	/// <summary>
	/// Starts equal to `IDObjectType`'s default, so if that parameter is never set, no rebuild runs
	/// and the list stays empty. A null dial also yields an empty list.
	/// </summary>
	private int _originalIDObjectType = int.MinValue;

	protected bool IsPrintEnabled;

	protected string SelectedTemplateCode = string.Empty;

	protected TemplateItem[] TemplateItemList = Array.Empty<TemplateItem>();

	[Inject]
	private ResourceManagerEnumerator ResourceManagerEnumerator { get; set; }

	[Inject]
	private IViewService ViewService { get; set; }

	protected override async Task OnInitializedAsync()
	{
		_objectTypePrintDial = (ObjectTypePrintDial)await ToolSupport.GetDialAsync("ObjectTypePrintX");
		await base.OnInitializedAsync();
	}

	protected override void OnParametersSet()
	{
		if (_originalIDObjectType != IDObjectType)
		{
			_originalIDObjectType = IDObjectType;
			TemplateItemList = _objectTypePrintDial?.Where((ObjectTypePrintDialEntry i) => i.IDObjectType == IDObjectType).OrderByDescending((ObjectTypePrintDialEntry i) => i.IsDefault)
				.ThenBy((ObjectTypePrintDialEntry i) => i.Name)
				.Select((ObjectTypePrintDialEntry i) => new TemplateItem(i.Code, (i.Name.StartsWith("ID:") && i.Name.Length > 3) ? ResourceManagerEnumerator.GetString("t" + i.Name.Substring(3)) : i.Name))
				.ToArray() ?? Array.Empty<TemplateItem>();
			SelectedTemplateCode = TemplateItemList.FirstOrDefault()?.Code ?? string.Empty;
		}
		// Recomputed on every parameter set, even when the type is unchanged, because `CanPrint`
		// and `IDObject` may change independently.
		IsPrintEnabled = CanPrint && IDObject > 0 && !string.IsNullOrEmpty(SelectedTemplateCode);
		base.OnParametersSet();
	}

	protected async Task PrintButton_Click(MouseEventArgs e)
	{
		ParameterMap parameters = new ParameterMap(2)
		{
			{ "ID", IDObject },
			{ "TemplateCode", SelectedTemplateCode }
		};
		// `ReportViewer` receives these values through its `ID` and `TemplateCode` parameters.
		await ViewService.ShowView(new ViewCriteria("ReportViewer", parameters));
	}

	public record TemplateItem(string Code, string Name);
}
