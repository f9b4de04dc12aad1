/*
 * Base for this module's API controllers, making inherited localization read its texts from
 * MixingPileResource.
 */
using Zalvotia.Ics.MixingPile.Localization;
using Volo.Abp.AspNetCore.Mvc;

namespace Zalvotia.Ics.MixingPile;

/* Inherit your controllers from this class.
 */
public abstract class MixingPileController : AbpControllerBase


{
    protected MixingPileController()
    {
        LocalizationResource = typeof(MixingPileResource);
    }
}
