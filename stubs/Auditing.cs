// Stand-in for Volo.Abp.Auditing (not served by NuGet here): there is no audit log, so the attribute only marks.
using System;

namespace Volo.Abp.Auditing;

public class DisableAuditingAttribute : Attribute
{
}
