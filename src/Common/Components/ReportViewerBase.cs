/*
 * Builds a report query string from the object ID and template code each time parameters are set.
 */
using System;
using System.Globalization;
using AvalancheX.Client.Components;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using BRATEREX.WebClient.Views.BELSADEX.Properties;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Common.Components;

public class ReportViewerBase : FormBase
{
	[Parameter]
	public int ID { get; set; }

	[Parameter]
	public string TemplateCode { get; set; } = string.Empty;


	protected string ReportName = string.Empty;

	protected override void OnParametersSet()
	{
		base.OnParametersSet();
		// For example, ID 42 with code `A B` gives `ID=42&TemplateCode=A%20B`; invariant culture
		// keeps the digits culture-neutral.
		ReportName = $"ID={ID.ToString(CultureInfo.InvariantCulture)}&TemplateCode={Uri.EscapeDataString(TemplateCode)}";
	}
}
