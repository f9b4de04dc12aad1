/*
 * Empty type with no members; only its name carries meaning.
 */
namespace Zalvotia.Ics.MixingPile.Localization;

public class MixingPileResource
{
}
