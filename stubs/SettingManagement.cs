// Stand-in for Volo.Abp.SettingManagement.HttpApi (not served here): an empty module.
using Volo.Abp.Modularity;

namespace Volo.Abp.SettingManagement;

public class AbpSettingManagementHttpApiModule : AbpModule
{
}
