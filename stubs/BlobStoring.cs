// Stand-in for Volo.Abp.BlobStoring (not served here): blobs kept in the file system.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.BlobStoring;

public interface IBlobContainer<TContainer>
{
    Task SaveAsync(string name, byte[] bytes);

    Task<byte[]> GetAllBytesOrNullAsync(string name);

    Task DeleteAsync(string name);
}

// Keeps blob {name} at {BlobStoring:BasePath}/{container}/{name}.
public class FileSystemBlobContainer<TContainer> : IBlobContainer<TContainer>
{
    private readonly IConfiguration _configuration;

    public FileSystemBlobContainer(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    private string GetPath(string name)
    {
        return Path.Combine(_configuration["BlobStoring:BasePath"], typeof(TContainer).Name, name);
    }

    public async Task SaveAsync(string name, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(GetPath(name)));
        // Overwrites any blob already at the path, whereas ABP's SaveAsync with a byte array
        // throws when the blob exists unless overrideExisting is true.
        await File.WriteAllBytesAsync(GetPath(name), bytes);
    }

    public async Task<byte[]> GetAllBytesOrNullAsync(string name)
    {
        return File.Exists(GetPath(name)) ? await File.ReadAllBytesAsync(GetPath(name)) : null;
    }

    public Task DeleteAsync(string name)
    {
        File.Delete(GetPath(name));
        return Task.CompletedTask;
    }
}

public class AbpBlobStoringModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddSingleton(typeof(IBlobContainer<>), typeof(FileSystemBlobContainer<>));
    }
}
