/*
 * Builds the host from the HTTP API, application and EF Core modules. It makes the token handler
 * the default authentication scheme, adds authorization, and creates the database when the
 * application starts.
 */
using AuthServer;
using Microsoft.AspNetCore.Authentication;
using Volo.Abp;
using Volo.Abp.Modularity;
using Zalvotia.Ics.MixingPile.EntityFrameworkCore;

namespace Zalvotia.Ics.MixingPile;

[DependsOn(
    typeof(MixingPileHttpApiModule),
    typeof(MixingPileApplicationModule),
    typeof(MixingPileEntityFrameworkCoreModule)
)]
public class MixingPileHttpApiHostModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAuthentication(AuthServerTokenHandler.SchemeName)
            .AddScheme<AuthenticationSchemeOptions, AuthServerTokenHandler>(AuthServerTokenHandler.SchemeName, null);
        context.Services.AddAuthorization();
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using var scope = context.ServiceProvider.CreateScope();
        // AddDbContext registers the context as scoped, so it is taken from a scope that disposes
        // it. EnsureCreated builds tables only when the database has none, and it never alters an
        // existing schema.
        scope.ServiceProvider.GetRequiredService<MixingPileDbContext>().Database.EnsureCreated();
    }
}
