// Stand-in for Volo.Abp.Ddd.Application (not served here): application services.
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Application.Services;

public interface IApplicationService : IRemoteService
{
}

public abstract class ApplicationService : IApplicationService, ITransientDependency
{
}
