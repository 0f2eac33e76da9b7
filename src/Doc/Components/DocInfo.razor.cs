using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components;


/// <summary>
/// Blazor denies rendering this component to unauthenticated users.
/// </summary>
[Authorize]
public partial class DocInfo : DocInfoBase
{

}
