// Stand-in for Volo.Abp.UI's localization resource (not served by NuGet here): a marker type.
namespace Localization.Resources.AbpUi;

public class AbpUiResource
{
}
