/*
 * Registers the HTTP API layer. It loads after the application contracts, setting management HTTP
 * API and ABP MVC modules. It adds its own assembly to MVC's application parts, so the controllers
 * beside it are discovered. It also makes MixingPileResource inherit AbpUiResource, so any key it
 * lacks falls back to the shared UI texts.
 */
using Localization.Resources.AbpUi;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;
using Zalvotia.Ics.MixingPile.Localization;
using Volo.Abp.SettingManagement;

namespace Zalvotia.Ics.MixingPile;

[DependsOn(
    typeof(MixingPileApplicationContractsModule),
    typeof(AbpSettingManagementHttpApiModule),
    typeof(AbpAspNetCoreMvcModule)
)]

public class MixingPileHttpApiModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        PreConfigure<IMvcBuilder>(mvcBuilder =>
        {
            mvcBuilder.AddApplicationPartIfNotExists(typeof(MixingPileHttpApiModule).Assembly);
        });
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpLocalizationOptions>(options =>
        {
            options.Resources
                .Get<MixingPileResource>()
                .AddBaseTypes(
                    typeof(AbpUiResource)
                );
        });
    }
}
