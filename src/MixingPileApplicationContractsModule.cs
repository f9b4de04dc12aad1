/*
 * Empty ABP module that registers nothing of its own.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.MixingPile;

public class MixingPileApplicationContractsModule : AbpModule
{
}
