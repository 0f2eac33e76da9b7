using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Common.Components;

[Authorize]
public partial class ReportViewer : ReportViewerBase
{
}
