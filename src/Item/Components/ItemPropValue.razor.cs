using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
	[Authorize]
	public partial class ItemPropValue : ItemPropValueBase
	{
	}
}
