// Stand-in for Volo.Abp.VirtualFileSystem (not served here): files under the content root.
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.VirtualFileSystem;

public interface IVirtualFileProvider : IFileProvider
{
}

public class ContentRootVirtualFileProvider : PhysicalFileProvider, IVirtualFileProvider, ISingletonDependency
{
    public ContentRootVirtualFileProvider(IHostEnvironment environment) : base(environment.ContentRootPath)
    {
    }
}
