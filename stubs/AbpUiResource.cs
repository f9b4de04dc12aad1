// Stand-in for Volo.Abp.UI (not served here): the AbpUi localization resource.
namespace Localization.Resources.AbpUi;

public class AbpUiResource
{
}
