/*
 * Module that pulls in the contracts and ABP blob storing, which supplies IBlobContainer.
 */
using Volo.Abp.BlobStoring;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.MixingPile;

[DependsOn(
    typeof(MixingPileApplicationContractsModule),
    typeof(AbpBlobStoringModule)
)]
public class MixingPileApplicationModule : AbpModule
{
}
