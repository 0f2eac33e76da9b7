// Stand-in for the DevExpress document viewer's settings; the stand-in viewer renders no document, so they
// only carry their values.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor.Reporting;

public class DxDocumentViewerCallbacks : ComponentBase
{
	[Parameter] public string BeforeRender { get; set; }
	[Parameter] public string CustomizeLocalization { get; set; }
}

public class DxDocumentViewerExportSettings : ComponentBase
{
	[Parameter] public bool UseSameTab { get; set; }
}

public class DxWasmDocumentViewerRequestOptions : ComponentBase
{
	[Parameter] public string InvokeAction { get; set; }
}
