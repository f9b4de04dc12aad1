// Stand-in for Volo.Abp.Json (not served by NuGet here): deserializes with System.Text.Json, camelCase or PascalCase.
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Json;

public interface IJsonSerializer
{
    T Deserialize<T>(string jsonString);
}

public class AbpSystemTextJsonSerializer : IJsonSerializer, ITransientDependency
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

    public T Deserialize<T>(string jsonString)
    {
        return JsonSerializer.Deserialize<T>(jsonString, Options);
    }
}
