// Stand-in for Volo.Abp.Auditing (not served here): no audit log; the attribute only marks.

namespace Volo.Abp.Auditing;

public class DisableAuditingAttribute : Attribute
{
}
