/*
 * Same filters as the list input, but only flagged records come back.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileRecordGetWarningListInput : MixingPileRecordGetListInput
{
}
